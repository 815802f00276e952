/*
 * Reads association statuses, all of them or one by id, sorted by description.
 */
using Dapper;
using Entities.Associe;
using System.Collections.Generic;
using System.Data;

namespace Repository.Associe
{
    public class AssocieStatusRepository
    {
        public IEnumerable<AssocieStatus> Get(int? id)
        {
            string where = "";
            // A null id leaves the WHERE empty and returns every status; otherwise the integer is
            // formatted into the SQL text.
            if (id != null)
            {
                where = string.Format("WHERE [idAssocieStatus] = {0}", id);
            }

            using (IDbConnection connection = BaseRepository.ConnectionSQL("QUAVOMEX"))
            {
                string query = @" SELECT 
	                     [idAssocieStatus]
                        ,[associeStatus] AS [DescAssocieStatus]
                    FROM 
                        [cysatix].[dbo].[AssocieStatus]
                    " + where + @"
                    ORDER BY
                        [associeStatus] ASC;";

                return connection.Query<AssocieStatus>(query);
            }
        }
    }
}
