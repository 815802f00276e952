/*
 * Reads ScheduleOoh rows for a FilterScheduleOoh, by Get or Post, through one repository built per
 * service instance.
 */
using Entities.Ooh;
using Repository.Ooh;
using System.Collections.Generic;

namespace Services.Ooh
{
    /// <summary>
    /// Pass-through over ScheduleOohRepository.
    /// </summary>
    public class ScheduleOohServices
    {
        private ScheduleOohRepository _scheduleOohRepository;

        public ScheduleOohServices()
        {
            _scheduleOohRepository = new ScheduleOohRepository();
        }

        public IEnumerable<ScheduleOoh> Get(FilterScheduleOoh filter)
        {
            return _scheduleOohRepository.Get(filter);
        }

        /// <summary>
        /// Same filter type as Get; only the repository method called differs. There is no check on
        /// the filter.
        /// </summary>
        public IEnumerable<ScheduleOoh> Post(FilterScheduleOoh filter)
        {
            return _scheduleOohRepository.Post(filter);
        }
    }
}
