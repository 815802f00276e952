/*
 * Exposes one POST endpoint. It passes the Filtros from the body to the Revistas
 * ListaVeiculosServices and returns its ListaVeiculos sequence.
 */
using Entities.Revistas;
using Entities._Shared;
using Services.Revistas;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Revistas;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class ListaVeiculosRevistasController : ApiController
{
    #region Constructor
    private ListaVeiculosServices _listaVeiculosServices;

    public ListaVeiculosRevistasController()
    {
        _listaVeiculosServices = new ListaVeiculosServices();
    }
    #endregion Constructor

    #region Methods
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<ListaVeiculos> Post([FromBody] Filtros filtros)
    {
        // filtros is not checked for null before the call. The result goes through the
        // DeflateCompression filter.
        return _listaVeiculosServices.Post(filtros);
    }
    #endregion Methods

}
