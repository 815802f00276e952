/*
 * Revenue endpoints for websites under the revenue/website routes. They read the revenue period,
 * save a posted list of company revenue rows, and return overall and per-website revenue for a
 * filter sent in the body. Each action awaits one WebsitesRevenueServices instance, created in the
 * constructor, and returns its result unchanged.
 */
using Entities.Revenue;
using REST.Cysatix.Filters;
using REST.Cysatix.Infrastructure;
using Services.Revenue;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Revenue
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class WebsitesRevenueController : ApiController
    {
        private WebsitesRevenueServices _revenueServices;
        public WebsitesRevenueController()
        {
            _revenueServices = new WebsitesRevenueServices();
        }

        [HttpGet]
        [DeflateCompression]
        [Route("revenue/website/getperiod")]
        public async Task<Entities._Shared.PeriodRevenue> GetPeriod()
        {
            return await _revenueServices.GetPeriod();
        }

        /// <summary>
        /// The raw string reply from the service is returned as is. Unlike the read actions, this
        /// one carries no DeflateCompression attribute.
        /// </summary>
        [HttpPost]
        [Route("revenue/website/create")]
        public async Task<string> CreateListCompanies([FromBody] IEnumerable<CompanyRevenueWebsite> listCompanies)
        {
            return await _revenueServices.CreateListCompanies(listCompanies);
        }

        /// <summary>
        /// This read uses POST so that the FilterRevenue object can be sent in the body.
        /// </summary>
        [DeflateCompression]
        [HttpPost]
        [Route("revenue/website/getrevenue")]
        public async Task<Entities.Revenue.Revenue> GetRevenue([FromBody] FilterRevenue filter)
        {
            return await _revenueServices.GetRevenue(filter);
        }

        /// <summary>
        /// Takes the same FilterRevenue as getrevenue and returns the per-website breakdown
        /// instead.
        /// </summary>
        [DeflateCompression]
        [HttpPost]
        [Route("revenue/website/getwebsitesrevenue")]
        public async Task<RevenueWebsites> GetWebsitesRevenue([FromBody] FilterRevenue filter)
        {
            return await _revenueServices.GetWebsitesRevenue(filter);
        }
    }
}
