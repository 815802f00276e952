/*
 * Exposes one POST endpoint. It passes the Filtros from the body to the Totalview
 * ListaVeiculosJornaisServices and returns ListaVeiculosTotalview rows.
 */
using Entities._Shared;
using Services.Totalview;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Totalview;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class ListaVeiculosJornaisTotalviewController : ApiController
{
    #region Constructor
    private ListaVeiculosJornaisServices _listaVeiculosServices;

    public ListaVeiculosJornaisTotalviewController()
    {
        _listaVeiculosServices = new ListaVeiculosJornaisServices();
    }
    #endregion Constructor

    #region Methods
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<ListaVeiculosTotalview> Post([FromBody] Filtros filtros)
    {
        // A missing body gives a null filtros, which is passed to the service without a check.
        return _listaVeiculosServices.Post(filtros);
    }
    #endregion Methods

}
