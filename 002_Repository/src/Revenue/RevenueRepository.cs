using Repository.Common;
using System;
using System.Threading.Tasks;

namespace Repository.Revenue
{
    public class RevenueRepository
    {
        public async Task<float> GetLastUbc()
        {
            // The unit price is the one in effect at the current time, as in
            // WordsRevenueRepository.GetLastUbc.
            return RevenueCommon.GetValueUbc(DateTime.Now, false);
        }
    }
}
