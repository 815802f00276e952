/*
 * Lists the points at one address for one vehicle, with the vehicle's Descricao, the Telas count
 * and the address coordinates. Its filter type is the row type returned by
 * PointOohVehicleRepository, so a row from there can be passed in directly.
 */
using Dapper;
using Entities.Ooh;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository.Ooh;

public class PointOohRepository
{
    public IEnumerable<PointOoh> Get(PointOohVehicle filter)
    {
        using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
        {
            // Inner joins drop points whose vehicle or address row is missing. Telas comes back as
            // Qtt.
            string sql = $@"SELECT  P.[IdPontoOoh] AS IdPointOoh
                          ,P.[Descricao] AS Point
                          ,P.[IdVeiculo] AS IdVehicle
	                      ,V.[Descricao] AS Vehicle
                          ,P.[IdEnderecoPontoOoh] AS IdAddressPointOoh
                          ,P.[Telas] AS Qtt      
                          ,EPO.[Latitude] AS Lat
                          ,EPO.[Longitude] AS Long                   
                      FROM 
                            [mooh].[dbo].[PontoOoh] P
                      INNER JOIN 
                            [mooh].[dbo].[Veiculo] V ON V.[IdVeiculo] = P.[IdVeiculo] 
                      INNER JOIN 
                            [mooh].[dbo].[EnderecoPontoOoh] EPO ON EPO.[IdEnderecoPontoOoh] = P.[IdEnderecoPontoOoh]
                      WHERE 
                            P.[IdEnderecoPontoOoh] = {filter.IdAddressPointOoh}
                            AND P.[IdVeiculo] = {filter.IdVehicle};";

            return connection.Query<PointOoh>(sql).ToList();
        }
    }
}
