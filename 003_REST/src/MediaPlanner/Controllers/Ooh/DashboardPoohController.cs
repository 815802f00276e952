/*
 * Serves the Pooh variant of the OOH dashboard through one DashboardPoohServices instance. Its
 * routes carry the ooh/dashboard/Pooh prefix, so its GetPeriod does not collide with
 * DashboardOohController's. Period and sector lists are plain GETs. Totals, advertisers and
 * details are POSTs so that a FilterDashboard can travel in the body, and every action carries
 * DeflateCompression.
 */
using Entities._Shared;
using Entities.Ooh;
using REST.Cysatix.Filters;
using Services.Ooh;
using System.Collections.Generic;
using System.Threading.Tasks;
using  System.Web.Http;
using System.Web.Http.Cors;

namespace REST.MediaPlanner.Controllers.Ooh
{
	[EnableCors(origins: "*", headers: "*", methods: "*")]
	public class DashboardPoohController : ApiController
    {
        private readonly DashboardPoohServices _dashboardPoohService;

        public DashboardPoohController()
        {
            _dashboardPoohService = new DashboardPoohServices();
        }

        [DeflateCompression, HttpGet, Route("ooh/dashboard/Pooh/GetPeriod")]
        public async Task<PeriodRevenue> GetPeriod()
        {
            return await _dashboardPoohService.GetPeriod();
        }

        [DeflateCompression, HttpGet, Route("ooh/dashboard/Pooh/Setores")]
        public async Task<IEnumerable<Setor>> GetSetores()
        {
            return await _dashboardPoohService.GetSetores();
        }

        [DeflateCompression, HttpPost, Route("ooh/dashboard/Pooh/TotalGeral")]
        public async Task<dynamic> TotalGeral([FromBody]FilterDashboard filter)
        {
            return await _dashboardPoohService.TotalGeral(filter);
        }

        [DeflateCompression, HttpPost, Route("ooh/dashboard/Pooh/Anunciantes")]
        public async Task<dynamic> Anunciantes([FromBody]FilterDashboard filter)
        {
            return await _dashboardPoohService.Anunciantes(filter);
        }

        /// <summary>
        /// The route and action are named Detalhes, but the call goes to the service's
        /// DadosAnunciantes, which returns DashboardDados for the posted filter.
        /// </summary>
        [DeflateCompression, HttpPost, Route("ooh/dashboard/Pooh/Detalhes")]
        public async Task<DashboardDados> Detalhes([FromBody]FilterDashboard filter)
        {
            return await _dashboardPoohService.DadosAnunciantes(filter);
        }
    }
}
