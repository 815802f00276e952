/*
 * Returns the unit price and the word price in effect now by passing the current local time to
 * RevenueCommon; neither method awaits anything, so both complete synchronously.
 */
using Repository.Common;
using System;
using System.Threading.Tasks;

namespace Repository.Revenue
{
    public class WordsRevenueRepository
    {
        /// <summary>
        /// Same lookup as RevenueRepository.GetLastUbc.
        /// </summary>
        public async Task<float> GetLastUbc()
        {
            return RevenueCommon.GetValueUbc(DateTime.Now, false);
        }

        public async Task<float> GetWordPrice()
        {
            return RevenueCommon.GetWordPrice(DateTime.Now);
        }
    }
}
