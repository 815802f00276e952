/*
 * Counts the unverified scheduled points of the given verifiers for the current day, one row per
 * campaign, with Get and Post running the same query.
 */
using Dapper;
using Entities.Ooh;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository.Ooh
{
    public class ScheduleOohRepository
    {
        #region Get

        public IEnumerable<ScheduleOoh> Get(FilterScheduleOoh filter)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string cmd = CommandScheduleOohSQL(filter);
                return connection.Query<ScheduleOoh>(cmd).ToList();
            }
        }

        #endregion

        #region Post

        public IEnumerable<ScheduleOoh> Post(FilterScheduleOoh filter)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string cmd = CommandScheduleOohSQL(filter);
                return connection.Query<ScheduleOoh>(cmd).ToList();
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Campaign true keeps schedule rows that have a campaign, and false keeps those without.
        /// IdUser is placed inside IN (...) as it stands. The day is always today from
        /// DateTime.Now. Each row groups DataProgramacao, IdCampanha and Titulo, with COUNT giving
        /// its points. A row stops counting once a verification sets its DataVerificacao.
        /// </summary>
        private static string CommandScheduleOohSQL(FilterScheduleOoh filter)
        {
            string campaign = "";
            if (filter.Campaign)
            {
                campaign = "NOT";
            }

            return string.Format(@"SELECT 
                     P.[DataProgramacao] AS DateSchedule
					,P.[IdCampanha] AS IdCampaign
					,C.[Titulo] AS Campaign
					,COUNT(idPontoOoh) AS QttPoints	                
                FROM 
	                [mooh].[dbo].[Programacao] P
                LEFT JOIN 
	                [mooh].[dbo].[Campanha] C ON C.[IdCampanha] = P.[IdCampanha]
                WHERE
                    [IdVerificador] IN ({0})                    
	                AND P.[DataProgramacao] = '{1}'                    
                    AND P.[IdCampanha] IS {2} NULL
                    AND P.[DataVerificacao] IS NULL
                GROUP BY
					 P.[DataProgramacao]
					,P.[IdCampanha]
					,C.[Titulo]
				ORDER BY
					[DataProgramacao];", filter.IdUser, DateTime.Now.ToString("yyyy-MM-dd"), campaign);
        }

        #endregion

    }
}
