/*
 * Reads the codes and names in geo_uf_cods as Estado objects, with each method opening and
 * disposing its own MySQL connection from BaseRepository. Get lists every entry sorted by name.
 * Get(id) fetches a single code. Post lists only the codes that have gra_dados_gratuito_planner
 * rows for a given month and year.
 */
using Dapper;
using Entities.Gratuitos;
using Entities._Shared;
using Estado = Entities.Gratuitos.Estado;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository.Gratuitos
{
    public class EstadoRepository
    {

        public IEnumerable<Estado> Get()
        {
            // Dapper's Query buffers rows by default, so the sequence is fully read before the
            // using block disposes the connection.
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string query = " SELECT DISTINCT SQL_CACHE \r\n                        GUC.cod_uf AS idEstado, \r\n                        GUC.estado AS descricaoEstado\r\n                    FROM \r\n                        geo_uf_cods GUC                          \r\n                    ORDER BY\r\n                        GUC.estado;";
                return connection.Query<Estado>(query);
            }
        }

        public Estado Get(int id)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // The id is formatted into the text, so 35 yields cod_uf = 35. FirstOrDefault
                // gives the type's default when no row has that code.
                string query = string.Format(" SELECT DISTINCT SQL_CACHE \r\n                        GUC.cod_uf AS idEstado, \r\n                        GUC.estado AS descricaoEstado\r\n                    FROM \r\n                        geo_uf_cods GUC      \r\n                    WHERE \r\n                        GUC.cod_uf = {0};", id);
                return connection.Query<Estado>(query).FirstOrDefault();
            }
        }

        public IEnumerable<Estado> Post(Filtros filtros)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // The join produces one row per matching planner record, so DISTINCT is what
                // reduces the result to one row per state code.
                string query = " SELECT DISTINCT SQL_CACHE \r\n                        GUC.cod_uf AS idEstado, \r\n                        GUC.estado AS descricaoEstado\r\n                    FROM \r\n                        geo_uf_cods GUC      \r\n                    INNER JOIN     \r\n                        gra_dados_gratuito_planner GDGP ON GDGP.idUf = GUC.cod_uf\r\n                    WHERE \r\n                        GDGP.mes = @mes \r\n                        AND GDGP.ano = @ano \r\n                    ORDER BY\r\n                        GUC.estado;";
                // filtros and its periodo must be non-null, or reading mes throws before the query
                // runs.
                return connection.Query<Estado>(query, new { mes = filtros.periodo.mes, ano = filtros.periodo.ano });
            }
        }
    }
}
