/*
 * Gives read access to OOH dashboard data by passing route and body values unchanged to one
 * DashboardOohServices instance and returning its results. Every action carries the
 * DeflateCompression filter. The campaign list takes a FilterDashboard in the body. Campaign
 * details and circuit data are addressed by a table name and campaign id in the URI, with circuit
 * ids posted as a JSON int array. Several results are dynamic, so the service decides their shape.
 */
using REST.Cysatix.Filters;
using Entities.Ooh;
using Services.Ooh;
using System.Collections.Generic;
using System.Threading.Tasks;
using  System.Web.Http;
using System.Web.Http.Cors;
using Entities._Shared;

namespace REST.MediaPlanner.Controllers.Ooh
{
	[EnableCors(origins: "*", headers: "*", methods: "*")]
	public class DashboardOohController : ApiController
    {
        private readonly DashboardOohServices _dashboardOohService;

        public DashboardOohController()
        {
            _dashboardOohService = new DashboardOohServices();
        }

        [DeflateCompression, HttpGet, Route("ooh/dashboard/GetPeriod")]
        public async Task<PeriodRevenue> GetPeriod()
        {
            return await _dashboardOohService.GetPeriod();
        }

        [DeflateCompression, HttpGet, Route("ooh/dashboard/GetInformacao")]
        public async Task<dynamic> GetInformacao()
        {
            return await _dashboardOohService.GetInformacao();
        }

        [DeflateCompression, HttpPost, Route("ooh/dashboard/Campanhas")]
        public async Task<IEnumerable<dynamic>> Campanhas([FromBody]FilterDashboard filter)
        {
            return await _dashboardOohService.Campanhas(filter);
        }

        /// <summary>
        /// table is a free string taken from the path and handed as-is to the service together with
        /// idCampanha.
        /// </summary>
        [DeflateCompression, HttpGet, Route("ooh/dashboard/Campanhas/{table}/{idCampanha}")]
        public async Task<InfoCampanha> DetalhesCampanha([FromUri]string table, [FromUri]int idCampanha)
        {
            return await _dashboardOohService.DetalhesCampanha(table, idCampanha);
        }

        [DeflateCompression, HttpPost, Route("ooh/dashboard/Campanhas/Circuitos/{table}/{idCampanha}")]
        public async Task<DashboardDados> DadosCircuito([FromUri]string table, [FromUri]int idCampanha, [FromBody]int[] idCircuitos)
        {
            return await _dashboardOohService.DadosCircuitos(table, idCampanha, idCircuitos);
        }

        /// <summary>
        /// This is the same path as DadosCircuito plus idStatusInvalidado, and the extra segment
        /// keeps the two routes apart. For example, .../Circuitos/t/10 goes to DadosCircuito and
        /// .../Circuitos/t/10/4 comes here.
        /// </summary>
        [DeflateCompression, HttpPost, Route("ooh/dashboard/Campanhas/Circuitos/{table}/{idCampanha}/{idStatusInvalidado}")]
        public async Task<DashboardDados> DadosInvalidado([FromUri]string table, [FromUri]int idCampanha, [FromUri]int idStatusInvalidado, [FromBody]int[] idCircuitos)
        {
            return await _dashboardOohService.DadosInvalidado(table, idCampanha, idStatusInvalidado, idCircuitos);
        }
    }
}
