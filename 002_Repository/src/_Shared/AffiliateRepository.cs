/*
 * Returns affiliate lists as key and value pairs. One overload picks a MySQL table by a numeric
 * selector. The other filters the MySQL filiado_consumo table by agency ids read from a SQL Server
 * connection named CYSATIX through GetAgencias. Each method opens and disposes its own connection.
 */
using Dapper;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Repository._Shared
{
    public class AffiliateRepository
    {

        public async Task<IEnumerable<KeyValuePair<int, string>>> GetAffiliates(int id)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string query = string.Empty;
                // Each selector from 1 to 5 chooses a different table or filter. All of them
                // return a code and a name ordered by name.
                switch (id)
                {
                    case 1:
                        // Only rows whose status is 'A' are returned.
                        query = "SELECT codFiliado as 'key',\r\n                                           nomeFiliado as 'value'\r\n                                    FROM filiado_consumo\r\n                                    WHERE status = 'A'\r\n                                    ORDER BY nomeFiliado ASC";
                        break;
                    case 2:
                        query = "SELECT DISTINCT  F.cod_editor as 'key',\r\n                                            F.razao_social as 'value'\r\n                                    FROM filiado_web F                           \r\n                                    WHERE F.ativo = 1\r\n                                    ORDER BY F.razao_social ASC";
                        break;
                    case 3:
                        query = "SELECT codFiliado as 'key',\r\n                                           nomeFiliado as 'value'\r\n                                    FROM filiado_impresso\r\n                                    WHERE status = 'A'\r\n                                    ORDER BY nomeFiliado ASC";
                        break;
                    case 4:
                        query = "SELECT idFiliado as 'key',\r\n                                        Filiado as 'value'\r\n                                    FROM filiado_streaming\r\n                                    ORDER BY Filiado ASC";
                        break;
                    case 5:
                        // Returns just the filiado_web row whose cod_editor equals the fixed code
                        // in the WHERE clause.
                        query = "SELECT cod_editor as 'key',\r\n                                        razao_social as 'value'\r\n                                    FROM filiado_web\r\n                                    WHERE cod_editor = 47\r\n                                    ORDER BY razao_social ASC";
                        break;
                }
                // The columns are aliased key and value to match the KeyValuePair constructor
                // parameters, which Dapper uses to build each pair.
                return await connection.QueryAsync<KeyValuePair<int, string>>(query);
            }
        }

        public async Task<IEnumerable<KeyValuePair<int, string>>> GetAffiliates(int id, int idAnunciante)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // The agency ids come from a second database, so this MySQL connection stays open
                // while GetAgencias opens and closes its own SQL Server connection.
                IEnumerable<int> agencias = await this.GetAgencias(idAnunciante);
                // With agencies 3 and 8 the filter is "AND codFiliado IN (3,8)". With none it is
                // "AND codFiliado = 0", because an empty IN list would not be valid SQL.
                string queryFilter = !agencias.Any() ? "AND codFiliado = 0" : "AND codFiliado IN (" + string.Join(",", agencias) + ")";
                string query = "SELECT codFiliado as 'key',\r\n                                           nomeFiliado as 'value'\r\n                                    FROM filiado_consumo\r\n                                    WHERE status = 'A'\r\n                                    " + queryFilter + "\r\n                                    ORDER BY nomeFiliado ASC";
                return await connection.QueryAsync<KeyValuePair<int, string>>(query);
            }
        }

        public async Task<IEnumerable<int>> GetAgencias(int idAnunciante)
        {
            // CYSATIX is passed to BaseRepository.ConnectionSQL to choose the connection. The
            // bracketed three-part name follows SQL Server syntax.
            using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                // Returns one IdAgencia per AnuncianteConta row for the advertiser. The result is
                // empty when there are none, and duplicates are kept.
                string query = string.Format("\r\n                    SELECT \r\n                        [IdAgencia]\r\n                    FROM \r\n\t                    [cysatix].[dbo].[AnuncianteConta]\r\n                    WHERE \r\n\t                    [IdAnunciante] = {0}", idAnunciante);
                return await connection.QueryAsync<int>(query);
            }
        }
    }
}
