/*
 * Exposes one POST endpoint. It passes the Filtros from the body to the Totalview
 * ListaVeiculosRevistasDemaisServices and returns ListaVeiculosTotalview rows.
 */
using Entities._Shared;
using Services.Totalview;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Totalview;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class ListaVeiculosRevistasDemaisTotalviewController : ApiController
{
    #region Constructor
    private ListaVeiculosRevistasDemaisServices _listaVeiculosServices;

    public ListaVeiculosRevistasDemaisTotalviewController()
    {
        _listaVeiculosServices = new ListaVeiculosRevistasDemaisServices();
    }
    #endregion Constructor

    #region Methods
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<ListaVeiculosTotalview> Post([FromBody] Filtros filtros)
    {
        // The rows go through the DeflateCompression filter. The same response type is shared by
        // all the Totalview list endpoints.
        return _listaVeiculosServices.Post(filtros);
    }
    #endregion Methods
}
