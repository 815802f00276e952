/*
 * Passes affiliate lookups to the repository as id and name pairs.
 */
using Repository._Shared;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Services._Shared
{
    public class AffiliateServices
    {
        private readonly AffiliateRepository _affiliateRepository;

        public AffiliateServices()
        {
            _affiliateRepository = new AffiliateRepository();
        }

        /// <summary>
        /// Lookup by a single id.
        /// </summary>
        public async Task<IEnumerable<KeyValuePair<int, string>>> GetAffiliates(int id)
        {
            return await _affiliateRepository.GetAffiliates(id);
        }

        /// <summary>
        /// Lookup narrowed by idAnunciante as well.
        /// </summary>
        public async Task<IEnumerable<KeyValuePair<int, string>>> GetAffiliates(int id, int idAnunciante)
        {
            return await _affiliateRepository.GetAffiliates(id, idAnunciante);
        }
    }
}
