/*
 * Lists PointOoh rows for a PointOohVehicle used as the filter, through a repository built with
 * each service instance.
 */
using Entities.Ooh;
using Repository.Ooh;
using System.Collections.Generic;

namespace Services.Ooh
{
    /// <summary>
    /// Pass-through over PointOohRepository.
    /// </summary>
    public class PointOohServices
    {
        private PointOohRepository _pointOohRepository;

        public PointOohServices()
        {
            _pointOohRepository = new PointOohRepository();
        }

        /// <summary>
        /// The filter is passed on unchanged.
        /// </summary>
        public IEnumerable<PointOoh> Get(PointOohVehicle filter)
        {
            return _pointOohRepository.Get(filter);
        }
    }
}
