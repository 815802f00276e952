/*
 * Reads InventoryOohPoint rows for a schedule filter through Get or Post, and saves one point,
 * awaited, getting a report back. One repository, created in the constructor, serves all three
 * methods.
 */
using Entities.Ooh;
using Repository.Ooh;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Services.Ooh
{
    /// <summary>
    /// Pass-through over InventoryOohPointRepository.
    /// </summary>
    public class InventoryOohPointServices
    {
        private InventoryOohPointRepository _inventoryOohPointRepository;

        public InventoryOohPointServices()
        {
            _inventoryOohPointRepository = new InventoryOohPointRepository();
        }

        public IEnumerable<InventoryOohPoint> Get(FilterScheduleOoh filter)
        {
            return _inventoryOohPointRepository.Get(filter);
        }

        public IEnumerable<InventoryOohPoint> Post(FilterScheduleOoh filter)
        {
            return _inventoryOohPointRepository.Post(filter);
        }

        /// <summary>
        /// Only this method is async, and the InventoryOohReport comes back as the repository
        /// builds it.
        /// </summary>
        public async Task<InventoryOohReport> Put(InventoryOohPoint inventory)
        {
            return await _inventoryOohPointRepository.Put(inventory);
        }
    }
}
