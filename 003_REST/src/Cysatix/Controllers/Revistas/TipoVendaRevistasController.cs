/*
 * Answers GET with the shared TipoVenda entities, here taken from the Revistas TipoVendaServices
 * rather than the Jornais one.
 */
using Entities._Shared;
using Services.Revistas;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Revistas;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class TipoVendaRevistasController : ApiController
{
    #region Constructor
    private TipoVendaServices _tipoVendaServices;

    public TipoVendaRevistasController()
    {
        _tipoVendaServices = new TipoVendaServices();
    }
    #endregion Constructor

    #region Methods
    /// <summary>
    /// The result passes through the DeflateCompression filter.
    /// </summary>
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<TipoVenda> Get()
    {
        return _tipoVendaServices.Get();
    }
    #endregion Methods

}
