/*
 * Reads SQLServerIndexes rows for a filter and runs the filtered Post. Both calls go synchronously
 * through one repository built with the service.
 */
using Entities.MaintenanceIndexes;
using Repository.MaintenanceIndexes;
using System.Collections.Generic;

namespace Services.MaintenanceIndexes
{
    /// <summary>
    /// Pass-through over SQLServerIndexesRepository.
    /// </summary>
    public class SQLServerIndexesServices
    {
        private SQLServerIndexesRepository _sQLServerIndexesRepository;

        public SQLServerIndexesServices()
        {
            _sQLServerIndexesRepository = new SQLServerIndexesRepository();
        }

        /// <summary>
        /// Returns a concrete List, unlike the IEnumerable reads in the other services.
        /// </summary>
        public List<SQLServerIndexes> Get(FilterSQLIndexes filter)
        {
            return _sQLServerIndexesRepository.Get(filter);
        }

        /// <summary>
        /// The returned string is the repository's answer, unchanged.
        /// </summary>
        public string Post(FilterSQLIndexes filter)
        {
            return _sQLServerIndexesRepository.Post(filter);
        }
    }
}
