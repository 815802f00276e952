using Repository.Common;
using System;
using System.Threading.Tasks;

namespace Repository.Revenue
{
    public class RevenueRepository
    {
        public async Task<float> GetLastUbc()
        {
            // The unit price is the one in effect at the current time. The true flag is the only
            // difference from WordsRevenueRepository.GetLastUbc.
            return RevenueCommon.GetValueUbc(DateTime.Now, true);
        }
    }
}
