/*
 * Lists the PointOohVehicle rows for one id, synchronously, through a repository created in the
 * constructor.
 */
using Entities.Ooh;
using Repository.Ooh;
using System.Collections.Generic;

namespace Services.Ooh
{
    /// <summary>
    /// Pass-through over PointOohVehicleRepository.
    /// </summary>
    public class PointOohVehicleServices
    {
        private PointOohVehicleRepository _pointOohVehicleRepository;

        public PointOohVehicleServices()
        {
            _pointOohVehicleRepository = new PointOohVehicleRepository();
        }

        /// <summary>
        /// The id is not checked here, and the sequence comes back unchanged.
        /// </summary>
        public IEnumerable<PointOohVehicle> Get(int id)
        {
            return _pointOohVehicleRepository.Get(id);
        }
    }
}
