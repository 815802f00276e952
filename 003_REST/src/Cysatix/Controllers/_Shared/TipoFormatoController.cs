/*
 * Answers GET with the TipoFormato list from the shared TipoFormatoServices.
 */
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities._Shared;
using Services._Shared;

namespace REST.Cysatix.Controllers._Shared;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class TipoFormatoController : ApiController
{
    #region Constructor
    private TipoFormatoServices _tipoFormatoServices;

    /// <summary>
    /// The service is created in the constructor, so it exists before any action runs, and each
    /// request gets a new one.
    /// </summary>
    public TipoFormatoController()
    {
        _tipoFormatoServices = new TipoFormatoServices();
    }
    #endregion Constructor

    #region Methods
    public IEnumerable<TipoFormato> Get()
    {
        return _tipoFormatoServices.Get();
    }
    #endregion Methods

}
