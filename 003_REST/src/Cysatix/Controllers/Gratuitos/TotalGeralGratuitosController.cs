/*
 * Returns the overall totals for free vehicles that match a filter from the POST body. The result
 * uses the same ListaVeiculos element type as the vehicle list endpoint, and the
 * DeflateCompression attribute is applied.
 */
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities._Shared;
using REST.Cysatix.Filters;
using Services.Gratuitos;
using Entities.Gratuitos;

namespace REST.Cysatix.Controllers.Gratuitos
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class TotalGeralGratuitosController : ApiController
    {
        /// <summary>
        /// Each controller instance creates its own totals service in the constructor.
        /// </summary>
        private TotalGeralServices _totalGeralServices = null;
        public TotalGeralGratuitosController()
        {
            _totalGeralServices = new TotalGeralServices();
        }

        [DeflateCompression]
        public IEnumerable<ListaVeiculos> Post([FromBody]Filtros filtros)
        {
            return _totalGeralServices.Post(filtros);
        }
    }
}
