/*
 * Exposes one POST endpoint. It binds a Filtros object from the request body and returns the
 * ListaVeiculosDetalhes sequence that ListVeiculosDetalhesServices.Post produces for it.
 */
using Entities.Gratuitos;
using Entities._Shared;
using Services.Gratuitos;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Gratuitos;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class ListaVeiculosDetalhesGratuitosController : ApiController
{
    #region Constructor
    private ListVeiculosDetalhesServices _listaVeiculosDetalhesServices;

    public ListaVeiculosDetalhesGratuitosController()
    {
        // Web API creates a new controller for each request, so each request also gets its own
        // service instance here.
        _listaVeiculosDetalhesServices = new ListVeiculosDetalhesServices();
    }
    #endregion Constructor

    #region Methods
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<ListaVeiculosDetalhes> Post([FromBody] Filtros filtros)
    {
        return _listaVeiculosDetalhesServices.Post(filtros);
    }
    #endregion Methods
}
