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
        /// One row per scheduled campaign, newest first: Previsto counts its scheduled point checks
        /// and Realizado those already verified. Entries with no campaign are left out.
        /// </summary>
        public IEnumerable<CampaignReport> Get()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string cmd = @"SELECT 
                         PR.[IdCampanha]
                        ,C.[Titulo]
                        ,C.[Anunciante]
                        ,V.[Descricao] AS Veiculo
                        ,C.[DataInicio]
                        ,C.[DataFim]
                        ,COUNT(PR.[IdProgramacao]) AS Previsto
                        ,COUNT(PR.[DataVerificacao]) AS Realizado
                    FROM 
                        [mooh].[dbo].[Programacao] PR
                    INNER JOIN 
                        [mooh].[dbo].[Campanha] C ON C.[IdCampanha] = PR.[IdCampanha]
                    INNER JOIN 
                        [mooh].[dbo].[Veiculo] V ON V.[IdVeiculo] = C.[IdVeiculo]
                    GROUP BY
                         PR.[IdCampanha]
                        ,C.[Titulo]
                        ,C.[Anunciante]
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
