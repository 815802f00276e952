/*
 * Returns the vehicle list matching a filter object sent in the POST body. The work is done by the
 * ListaVeiculosServices class from Services.Controladas, and the response carries the
 * DeflateCompression attribute.
 */
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities._Shared;
using Entities.Controladas;
using REST.Cysatix.Filters;
using Services.Controladas;

namespace REST.Cysatix.Controllers.Controladas
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ListaVeiculosControladasController : ApiController
    {
        /// <summary>
        /// This resolves to Services.Controladas.ListaVeiculosServices through the using
        /// directives, not to the same-named class the Gratuitos controller uses.
        /// </summary>
        private ListaVeiculosServices _listaVeiculosServices = null;
        public ListaVeiculosControladasController()
        {
            _listaVeiculosServices = new ListaVeiculosServices();
        }

        [DeflateCompression]
        public IEnumerable<ListaVeiculos> Post([FromBody]Filtros filtros)
        {
            return _listaVeiculosServices.Post(filtros);
        }
    }
}
