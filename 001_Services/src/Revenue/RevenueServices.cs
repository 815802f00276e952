/*
 * Returns the latest Ubc value as a float by awaiting RevenueRepository.GetLastUbc, with no
 * conversion, rounding or caching in between.
 */
using Repository.Revenue;
using System.Threading.Tasks;

namespace Services.Revenue
{
    public class RevenueServices
    {
        private RevenueRepository _revenueRepository;

        public RevenueServices()
        {
            _revenueRepository = new RevenueRepository();
        }

        /// <summary>
        /// Obter o valor do escalar
        /// </summary>
        /// <returns></returns>
        public async Task<float> GetLastUbc()
        {
            return await _revenueRepository.GetLastUbc();
        }
    }
}
