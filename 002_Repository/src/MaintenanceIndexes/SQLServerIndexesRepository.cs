/*
 * Hands index listing and maintenance on to MaintenanceIndexesCommon. Post rebuilds when
 * filter.Maintenance upper-cases to "REBUILD" and reorganizes for any other value; a null
 * Maintenance throws.
 */
using Entities.MaintenanceIndexes;
using Repository.Common;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace Repository.MaintenanceIndexes
{
    public class SQLServerIndexesRepository
    {
        public List<SQLServerIndexes> Get(FilterSQLIndexes filter)
        {
            return MaintenanceIndexesCommon.GetNameDataAndTable(filter).ToList();
        }

        public string Post(FilterSQLIndexes filter)
        {
            if (filter.Maintenance.ToUpper() == "REBUILD")
            {
                return MaintenanceIndexesCommon.RebuildIndexes(filter);
            }
            else
            {
                return MaintenanceIndexesCommon.ReorganizeIndexes(filter);
            }
        }
    }
}
