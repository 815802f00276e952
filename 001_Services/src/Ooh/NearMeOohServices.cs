/*
 * Lists NearMeOoh rows for a FilterNearMe, by Get or Post, through a repository the service
 * creates.
 */
using Entities.Ooh;
using Entities._Shared;
using Repository.Ooh;
using System.Collections.Generic;

namespace Services.Ooh
{
    /// <summary>
    /// Pass-through over NearMeOohRepository.
    /// </summary>
    public class NearMeOohServices
    {
        private NearMeOohRepository _nearMeOohRepository;

        public NearMeOohServices()
        {
            _nearMeOohRepository = new NearMeOohRepository();
        }

        public IEnumerable<NearMeOoh> Get(FilterNearMe filter)
        {
            return _nearMeOohRepository.Get(filter);
        }

        /// <summary>
        /// The filter is passed on unchecked, and the two methods differ only in the repository
        /// method they call.
        /// </summary>
        public IEnumerable<NearMeOoh> Post(FilterNearMe filter)
        {
            return _nearMeOohRepository.Post(filter);
        }
    }
}
