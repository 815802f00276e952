/*
 * Reads a filter object from the POST body and returns the matching itemised vehicle list from the
 * discrimination service. The controller does nothing to the filter or the result besides passing
 * them along and applying the DeflateCompression attribute.
 */
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities._Shared;
using REST.Cysatix.Filters;
using Services.Controladas;
using Entities.Controladas;

namespace REST.Cysatix.Controllers.Controladas
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ListaVeiculosDiscriminacaoControladasController : ApiController
    {
        /// <summary>
        /// Built in the constructor, so each controller instance has its own service object.
        /// </summary>
        private ListaVeiculosDiscriminacaoServices _listaVeiculosDiscriminacaoServices = null;
        public ListaVeiculosDiscriminacaoControladasController()
        {
            _listaVeiculosDiscriminacaoServices = new ListaVeiculosDiscriminacaoServices();
        }

        [DeflateCompression]
        public IEnumerable<ListaVeiculosDiscriminacao> Post([FromBody]Filtros filtros)
        {
            return _listaVeiculosDiscriminacaoServices.Post(filtros);
        }
    }
}
