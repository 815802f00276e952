/*
 * Returns the campaign report list to HTTP clients. The parameterless Get forwards to a
 * CampaignReportOohServices instance and returns its sequence unchanged, with no ApiResult
 * wrapping, no empty check and no compression attribute.
 */
using Services.Ooh;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;
using REST.Cysatix.Infrastructure;
using Entities.Ooh;
using REST.Cysatix.Filters;
using REST.MediaPlanner.ViewModels;
using Entities._Shared;
using Entities._Enum;

namespace REST.Cysatix.Controllers.Ooh
{
    /// <summary>
    /// Controller CRUD completo de CampaignReport.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class CampaignReportOohController : ApiController
    {
        #region [ Field ]

        private CampaignReportOohServices _campaignReportOohServices;

        #endregion [ Field ]

        #region [ Constructor ]

        public CampaignReportOohController()
        {
            // The service is created per controller instance, so no data carries over from one
            // request to the next.
            _campaignReportOohServices = new CampaignReportOohServices();
        }

        #endregion [ Constructor ]

        #region [ Get ]

        /// <summary>
        /// Método IEnumerable<CampaignReport> buscar campanhas.
        /// </summary>
        /// <returns>IEnumerable<CampaignReport></returns>
        public IEnumerable<CampaignReport> Get()
            => _campaignReportOohServices.Get();

        #endregion [ Get ]
    }
}
