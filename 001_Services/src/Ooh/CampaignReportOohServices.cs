/*
 * Lists CampaignReport rows, synchronously and with no filter, through a repository created per
 * service instance.
 */
using Entities.Ooh;
using Repository.Ooh;
using System.Collections.Generic;

namespace Services.Ooh
{
    /// <summary>
    /// Pass-through over CampaignReportOohRepository.
    /// </summary>
    public class CampaignReportOohServices
    {
        private CampaignReportOohRepository _campaignReportOohRepository;

        public CampaignReportOohServices()
        {
            _campaignReportOohRepository = new CampaignReportOohRepository();
        }

        /// <summary>
        /// Each call goes to the repository, and nothing is cached.
        /// </summary>
        public IEnumerable<CampaignReport> Get()
        {
            return _campaignReportOohRepository.Get();
        }
    }
}
