/*
 * Reads regions from geo_regions in MySQL in three ways. It returns all regions but code 6 sorted
 * by name, one region by code, or only the names for a set of codes. Each method opens and
 * disposes its own connection.
 */
using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository._Shared
{
    public class RegiaoRepository
    {
        public IEnumerable<Regiao> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Code 6 is left out of this full list only. Get(int) and Get(List<int>) still
                // return it when asked by code.
                string command = $@" SELECT DISTINCT SQL_CACHE 
                        GR.cod_region AS idRegiao, 
                        GR.region AS descricaoRegiao
                    FROM 
                        geo_regions GR
                    WHERE
                        GR.cod_region NOT IN (6)             
                    ORDER BY
                        GR.region;";

                var result = connection.Query<Regiao>(command);
                return result;
            }
        }

        public Regiao Get(int id)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string command = $@" SELECT DISTINCT SQL_CACHE 
                        GR.cod_region AS idRegiao, 
                        GR.region AS descricaoRegiao
                    FROM 
                        geo_regions GR      
                    WHERE 
                        GR.cod_region = {id};";

                var result = connection.Query<Regiao>(command);
                // FirstOrDefault yields null when the code has no row.
                return result.FirstOrDefault();
            }
        }

        public IEnumerable<string> Get(List<int> ids)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // For example, ids [1, 3] give "GR.cod_region IN (1,3)". Names come back
                // deduplicated and sorted by name, not in the order of ids.
                string whereExtension = "GR.cod_region IN (" + string.Join(",", ids.ToArray()) + ")";

                string command = $@" SELECT DISTINCT SQL_CACHE 
                        GR.region AS descricaoRegiao
                    FROM 
                        geo_regions GR
                    WHERE
                        "+ whereExtension +@"            
                    ORDER BY
                        GR.region;";

                var result = connection.Query<string>(command);
                return result;
            }
        }
    }
}
