/*
 * Reads states from geo_uf_cods in MySQL: the whole list sorted by name, one state by code, or
 * only the names for a set of codes. Each method opens and disposes its own connection.
 */
using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository._Shared
{
    public class EstadoRepository
    {
        public IEnumerable<Estado> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string command = $@" SELECT DISTINCT SQL_CACHE 
                        GUC.cod_uf AS idEstado, 
                        GUC.estado AS descricaoEstado,
                        GUC.uf
                    FROM 
                        geo_uf_cods GUC                          
                    ORDER BY
                        GUC.estado;";

                var result = connection.Query<Estado>(command);
                return result;
            }
        }

        public Estado Get(int id)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string command = $@" SELECT DISTINCT SQL_CACHE 
                        GUC.cod_uf AS idEstado, 
                        GUC.estado AS descricaoEstado,
                        GUC.uf
                    FROM 
                        geo_uf_cods GUC      
                    WHERE 
                        GUC.cod_uf = {id};";

                var result = connection.Query<Estado>(command);
                // Returns null when no state has that code.
                return result.FirstOrDefault();
            }
        }

        public IEnumerable<string> Get(List<int> ids)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // The codes are joined into the IN clause text, e.g. ids [35, 33] give "GUC.cod_uf
                // IN (35,33)". Names come back deduplicated and sorted by name, not in the order
                // of ids.
                string whereExtension = "GUC.cod_uf IN (" + string.Join(",", ids.ToArray()) + ")";

                string command = $@" SELECT DISTINCT SQL_CACHE 
                        GUC.estado AS descricaoEstado
                    FROM 
                        geo_uf_cods GUC 
                    WHERE
                        "+whereExtension+@"
                    ORDER BY
                        GUC.estado;";

                // Query<string> maps the single selected column straight to strings.
                var result = connection.Query<string>(command);
                return result;
            }
        }
    }
}
