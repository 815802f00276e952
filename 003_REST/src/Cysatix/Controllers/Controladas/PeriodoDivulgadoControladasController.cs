/*
 * Returns the single published-period record from the period service. Get takes no parameters, and
 * the response carries the DeflateCompression attribute.
 */
using System.Web.Http;
using System.Web.Http.Cors;
using Entities._Shared;
using REST.Cysatix.Filters;
using Services.Controladas;
using Entities.Controladas;

namespace REST.Cysatix.Controllers.Controladas
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class PeriodoDivulgadoControladasController : ApiController
    {
        /// <summary>
        /// Each controller instance creates its own service object in the constructor.
        /// </summary>
        private PeriodoDivulgadoServices _periodoDivulgadoServices = null;
        public PeriodoDivulgadoControladasController()
        {
            _periodoDivulgadoServices = new PeriodoDivulgadoServices();
        }

        [DeflateCompression]
        public PeriodoDivulgado Get()
        {
            return _periodoDivulgadoServices.Get();
        }
    }
}
