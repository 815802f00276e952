/*
 * Returns every sale type from the service with no parameters. The DeflateCompression attribute is
 * applied to the response.
 */
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities._Shared;
using REST.Cysatix.Filters;
using Services.Controladas;

namespace REST.Cysatix.Controllers.Controladas
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class TipoVendaControladasController : ApiController
    {
        /// <summary>
        /// Each controller instance creates its own service object in the constructor.
        /// </summary>
        private TipoVendaServices _tipoVendaServices = null;
        public TipoVendaControladasController()
        {
            _tipoVendaServices = new TipoVendaServices();
        }

        [DeflateCompression]
        public IEnumerable<TipoVenda> Get()
        {
            return _tipoVendaServices.Get();
        }
    }
}
