/*
 * Returns the free-vehicle list matching a filter object from the POST body. The work is done by
 * the ListaVeiculosServices class from Services.Gratuitos, and the DeflateCompression attribute is
 * applied.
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
    public class ListaVeiculosGratuitosController : ApiController
    {
        /// <summary>
        /// This resolves to Services.Gratuitos.ListaVeiculosServices, a different class from the
        /// same-named one in the Controladas controller.
        /// </summary>
        private ListaVeiculosServices _listaVeiculosServices = null;
        public ListaVeiculosGratuitosController()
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
