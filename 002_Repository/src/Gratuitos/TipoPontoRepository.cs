/*
 * Reads point types from gra_tipo_ponto as TipoPonto objects over short-lived MySQL connections.
 * Get returns them all sorted by description, Get(id) returns one, and Post narrows the list to
 * types that appear in gra_dados_gratuito_planner for a chosen month and year.
 */
using Dapper;
using Entities.Gratuitos;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository.Gratuitos
{
    public class TipoPontoRepository
    {

        public IEnumerable<TipoPonto> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string query = " SELECT DISTINCT SQL_CACHE \r\n                        GTP.idTipoPonto AS idTipoPonto, \r\n                        GTP.descricaoTipoPonto AS descricaoTipoPonto\r\n                    FROM \r\n                        gra_tipo_ponto GTP                    \r\n                    ORDER BY\r\n                        GTP.descricaoTipoPonto;";
                return connection.Query<TipoPonto>(query);
            }
        }

        public TipoPonto Get(int id)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // This lookup has no DISTINCT. If several rows shared the id, FirstOrDefault would
                // keep whichever the server returned first, and it gives the default value when
                // none match.
                string query = string.Format("SELECT idTipoPonto AS idTipoPonto, \r\n                         descricaoTipoPonto as descricaoTipoPonto\r\n                FROM gra_tipo_ponto\r\n                WHERE idTipoPonto = {0};", id);
                return connection.Query<TipoPonto>(query).FirstOrDefault();
            }
        }

        public IEnumerable<TipoPonto> Post(Filtros filtros)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Inner join on idTipoPonto, so types with no planner row in that period are left
                // out. DISTINCT removes the repeats the join creates.
                string query = " SELECT DISTINCT SQL_CACHE \r\n                        GTP.idTipoPonto AS idTipoPonto, \r\n                        GTP.descricaoTipoPonto AS descricaoTipoPonto\r\n                    FROM \r\n                        gra_tipo_ponto GTP\r\n                    INNER JOIN     \r\n                        gra_dados_gratuito_planner GDGP ON GDGP.idTipoPonto = GTP.idTipoPonto\r\n                    WHERE \r\n                        GDGP.mes = @mes \r\n                        AND GDGP.ano = @ano \r\n                    ORDER BY\r\n                        GTP.descricaoTipoPonto;";
                // mes and ano come from filtros.periodo, which must not be null.
                return connection.Query<TipoPonto>(query, new { mes = filtros.periodo.mes, ano = filtros.periodo.ano });
            }
        }
    }
}
