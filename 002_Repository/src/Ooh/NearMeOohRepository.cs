/*
 * Finds active OOH points within a distance of a coordinate, nearest first. Get and Post run the
 * same query from GetCommandSQL with the same four filter values and return a materialized list.
 */
using Dapper;
using Entities.Ooh;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository.Ooh;

public class NearMeOohRepository
{
    public IEnumerable<NearMeOoh> Get(FilterNearMe filter)
    {
        using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
        {
            var command = GetCommandSQL(filter);
            // Dapper binds Qtt, Lat, Long and Distance by name to the matching @ placeholders in
            // the query.
            return connection.Query<NearMeOoh>(command, new { filter.Qtt, filter.Lat, filter.Long, filter.Distance }).ToList();
        }
    }

    public IEnumerable<NearMeOoh> Post(FilterNearMe filter)
    {
        using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
        {
            var command = GetCommandSQL(filter);
            return connection.Query<NearMeOoh>(command, new { filter.Qtt, filter.Lat, filter.Long, filter.Distance }).ToList();
        }
    }

    static string GetCommandSQL(FilterNearMe filter)
    {
        // Distance uses the spherical law of cosines with a radius of 6371, so it is in kilometres
        // when the inputs are degrees. For two points on the same longitude one degree apart, it
        // reduces to 6371 × π/180 ≈ 111.2. It is computed for every EnderecoPontoOoh row before
        // filtering. The WHERE keeps rows strictly below @Distance whose vehicle is active, and
        // TOP (@Qtt) takes the nearest of those.
        string query = $@"SELECT TOP (@Qtt)
                           P.[IdEnderecoPontoOoh] AS IdAddressPointOoh
                          ,E.[Logradouro] AS Address
                          ,TR.[Numero] AS Number
                          ,P.[IdPontoOoh] AS IdPointOoh
                          ,P.[Descricao] AS Description
	                      ,TR.[Latitude] AS Lat
                          ,TR.[Longitude] AS Long
	                      ,TR.[Distance] AS Distance 
                    FROM (
		                    SELECT *, 
		                       ( 6371  * 
			                    acos( 
				                    cos( radians(@Lat) ) 
				                    * cos( radians( EPO.latitude ) )  
				                    * cos( radians( EPO.longitude ) 
				                    - radians(@Long) ) 
				                    + sin( radians(@Lat) ) 
				                    * sin( radians( EPO.latitude ) ) 
			                    ) 
			                    ) AS Distance   
		                    FROM 
                                [mooh].[dbo].[EnderecoPontoOoh] EPO  
	                    ) as TR
                    INNER JOIN 
                        [mooh].[dbo].[PontoOoh] P ON P.[IdEnderecoPontoOoh] = TR.[IdEnderecoPontoOoh]                    
                    INNER JOIN 
                        [mooh].[dbo].[Endereco] E ON E.[idEndereco] = TR.[idEndereco]
                    INNER JOIN 
                        [mooh].[dbo].[Veiculo] V ON V.[idVeiculo] = P.[idVeiculo]
                    WHERE 
                        TR.[Distance] < @Distance
                        AND V.[Ativo] = 1
                    ORDER BY 
                        TR.[Distance];";

        return query;
    }
}
