/*
 * Exposes one POST endpoint. It passes the Filtros from the body to the Totalview
 * ListaVeiculosControladasServices and returns ListaVeiculosTotalview rows.
 */
using Entities._Shared;
using Services.Totalview;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Totalview;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class ListaVeiculosControladasTotalviewController : ApiController
{
    #region Constructor
    /// <summary>
    /// The field shares its name with the sibling Totalview list controllers, but here its type is
    /// ListaVeiculosControladasServices.
    /// </summary>
    private ListaVeiculosControladasServices _listaVeiculosServices;

    public ListaVeiculosControladasTotalviewController()
    {
        _listaVeiculosServices = new ListaVeiculosControladasServices();
    }
    #endregion Constructor

    #region Methods
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<ListaVeiculosTotalview> Post([FromBody] Filtros filtros)
    {
        return _listaVeiculosServices.Post(filtros);
    }
    #endregion Methods
}
