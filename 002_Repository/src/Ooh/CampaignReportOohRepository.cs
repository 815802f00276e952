using Dapper;
using Entities.Ooh;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository.Ooh
{
    /// <summary>
    /// Progress of the field checks per campaign, from the checkers' schedule (Programacao).
    /// </summary>
    public class CampaignReportOohRepository
    {
        /// <summary>
        /// One row per scheduled campaign, newest first: the scheduled points, those already
        /// verified and those whose campaign was validated. Entries with no campaign are left out.
        /// </summary>
        public IEnumerable<CampaignReport> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string cmd = @"SELECT 
                         PR.[IdCampanha] AS IdCampaign
                        ,C.[Titulo] AS Campaign
                        ,V.[Descricao] AS Vehicle
                        ,C.[DataInicio] AS StartDate
                        ,C.[DataFim] AS EndDate
                        ,COUNT(PR.[IdProgramacao]) AS QttPoints
                        ,COUNT(PR.[DataVerificacao]) AS QttVerified
                        ,SUM(CASE WHEN PR.[ValidaCampanha] = 1 THEN 1 ELSE 0 END) AS QttValidated
                    FROM 
                        [mooh].[dbo].[Programacao] PR
                    INNER JOIN 
                        [mooh].[dbo].[Campanha] C ON C.[IdCampanha] = PR.[IdCampanha]
                    INNER JOIN 
                        [mooh].[dbo].[Veiculo] V ON V.[IdVeiculo] = C.[IdVeiculo]
                    GROUP BY
                         PR.[IdCampanha]
                        ,C.[Titulo]
                        ,V.[Descricao]
                        ,C.[DataInicio]
                        ,C.[DataFim]
                    ORDER BY
                         C.[DataInicio] DESC;";

                return connection.Query<CampaignReport>(cmd).ToList();
            }
        }
    }
}
