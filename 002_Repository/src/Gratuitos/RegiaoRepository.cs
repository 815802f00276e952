/*
 * Reads regions from geo_regions as Regiao objects, with each call opening its own MySQL
 * connection. There is a full list sorted by name, a lookup of one region code, and a list limited
 * to the regions used by gra_dados_gratuito_planner rows for one month and year.
 */
using Dapper;
using Entities.Gratuitos;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository.Gratuitos
{
    public class RegiaoRepository
    {

        public IEnumerable<Regiao> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // SQL_CACHE asks MySQL to serve repeated runs of this text from its query cache.
                // DISTINCT leaves one row per code and name pair.
                string query = " SELECT DISTINCT SQL_CACHE \r\n                        GR.cod_region AS idRegiao, \r\n                        GR.region AS descricaoRegiao\r\n                    FROM \r\n                        geo_regions GR                          \r\n                    ORDER BY\r\n                        GR.region;";
                return connection.Query<Regiao>(query);
            }
        }

        public Regiao Get(int id)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // The id becomes part of the text, for example 3 gives cod_region = 3. With no
                // match, FirstOrDefault returns the default value.
                string query = string.Format(" SELECT DISTINCT SQL_CACHE \r\n                        GR.cod_region AS idRegiao, \r\n                        GR.region AS descricaoRegiao\r\n                    FROM \r\n                        geo_regions GR      \r\n                    WHERE \r\n                        GR.cod_region = {0};", id);
                return connection.Query<Regiao>(query).FirstOrDefault();
            }
        }

        public IEnumerable<Regiao> Post(Filtros filtros)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Planner rows are matched on their idRegiao column. Many rows per region collapse
                // to one through DISTINCT.
                string query = " SELECT DISTINCT SQL_CACHE \r\n                        GR.cod_region AS idRegiao, \r\n                        GR.region AS descricaoRegiao\r\n                    FROM \r\n                        geo_regions GR      \r\n                    INNER JOIN     \r\n                        gra_dados_gratuito_planner GDGP ON GDGP.idRegiao = GR.cod_region\r\n                    WHERE \r\n                        GDGP.mes = @mes \r\n                        AND GDGP.ano = @ano \r\n                    ORDER BY\r\n                        GR.region;";
                // Month and year are passed as Dapper parameters taken from filtros.periodo.
                return connection.Query<Regiao>(query, new { mes = filtros.periodo.mes, ano = filtros.periodo.ano });
            }
        }
    }
}
