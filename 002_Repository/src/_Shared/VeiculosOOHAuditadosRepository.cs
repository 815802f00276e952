/*
 * Reads active vehicles, id and description, from the Veiculo table of the mooh SQL Server
 * database through the "OOH" connection and returns them as a list.
 */
using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository._Shared
{
    public class VeiculosOOHAuditadosRepository
    {
        public IEnumerable<VeiculosAuditados> Get()
        {
            List<VeiculosAuditados> result = new List<VeiculosAuditados>();

            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string command = @"SELECT [IdVeiculo]
                          ,[Descricao] AS Veiculo
                    FROM [mooh].[dbo].[Veiculo]
                    WHERE
	                    Ativo = 1;";

                // Rows are copied into a list created up front, so no rows yield an empty list
                // rather than null. The connection closes before the list is returned.
                result.AddRange(connection.Query<VeiculosAuditados>(command).ToList());
            }
            return result;
        }
    }
}
