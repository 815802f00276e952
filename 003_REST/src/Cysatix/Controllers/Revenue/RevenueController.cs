/*
 * Serves GET revenue/ubc through attribute routing. The action awaits RevenueServices.GetLastUbc
 * and returns the float it produces, so the request thread is released while the service runs. The
 * service is created once per controller instance.
 */
using System;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;
using REST.Cysatix.Filters;
using Services.Revenue;

namespace REST.Cysatix.Controllers.Revenue
{
    [EnableCors(origins: "*",headers: "*",methods: "*")]
    public class RevenueController : ApiController
    {
        RevenueServices _revenueServices;
        public RevenueController()
        {
            _revenueServices = new RevenueServices();
        }

        [HttpGet, Route("revenue/ubc")]
        [DeflateCompression]
        public async Task<float> GetUbc()
        {
            var _ubc = await _revenueServices.GetLastUbc();
            return _ubc;
        }

    }
}
