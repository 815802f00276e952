/*
 * Returns the full list of periodicity types from the service. The list has no filter or id, and
 * the DeflateCompression attribute is applied to the response.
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
    public class TipoPeriodicidadeControladasController : ApiController
    {
        /// <summary>
        /// Each controller instance creates its own service object in the constructor.
        /// </summary>
        private TipoPeriodicidadeServices _tipoPeriodicidadeServices = null;
        public TipoPeriodicidadeControladasController()
        {
            _tipoPeriodicidadeServices = new TipoPeriodicidadeServices();
        }

        [DeflateCompression]
        public IEnumerable<TipoPeriodicidade> Get()
        {
            return _tipoPeriodicidadeServices.Get();
        }
    }
}
