/*
 * Lists the distinct vehicle and address pairs for one address id, each with its vehicle
 * description. These rows have the shape that PointOohRepository.Get takes as its filter.
 */
using Dapper;
using Entities.Ooh;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository.Ooh;
public class PointOohVehicleRepository
{
    public IEnumerable<PointOohVehicle> Get(int id)
    {
        using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
        {
            // DISTINCT collapses the many points one vehicle has at the address into a single row.
            string sql = $@"SELECT DISTINCT
                           P.[IdEnderecoPontoOoh] AS IdAddressPointOoh
                          ,P.[IdVeiculo] AS IdVehicle
	                      ,V.[Descricao] AS Vehicle
                      FROM [mooh].[dbo].[PontoOoh] P
                      INNER JOIN [mooh].[dbo].[Veiculo] V ON V.[IdVeiculo] = P.[IdVeiculo] 
                      WHERE P.[IdEnderecoPontoOoh] = {id};";

            return connection.Query<PointOohVehicle>(sql).ToList();
        }
    }
}
