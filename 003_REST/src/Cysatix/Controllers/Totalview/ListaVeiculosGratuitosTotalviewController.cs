/*
 * Exposes one POST endpoint. It passes the Filtros from the body to the Totalview
 * ListaVeiculosGratuitosServices and returns ListaVeiculosTotalview rows.
 */
using Entities._Shared;
using Services.Totalview;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Totalview;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class ListaVeiculosGratuitosTotalviewController : ApiController
{
    #region Constructor
    /// <summary>
    /// This field's type decides which Totalview list is served. Every other part of the controller
    /// follows the same pattern as its siblings.
    /// </summary>
    private ListaVeiculosGratuitosServices _listaVeiculosServices;

    public ListaVeiculosGratuitosTotalviewController()
    {
        _listaVeiculosServices = new ListaVeiculosGratuitosServices();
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
