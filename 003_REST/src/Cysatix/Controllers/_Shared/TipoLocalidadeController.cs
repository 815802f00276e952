/*
 * Answers GET with the TipoLocalidade list from the shared TipoLocalidadeServices.
 */
using Entities._Shared;
using Services._Shared;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers._Shared;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class TipoLocalidadeController : ApiController
{
    #region Constructor
    private TipoLocalidadeServices _tipoLocalidadeServices;

    public TipoLocalidadeController()
    {
        _tipoLocalidadeServices = new TipoLocalidadeServices();
    }
    #endregion Constructor

    #region Methods
    /// <summary>
    /// The action takes no parameters, so every GET to this controller returns the full list the
    /// service provides.
    /// </summary>
    public IEnumerable<TipoLocalidade> Get()
    {
        return _tipoLocalidadeServices.Get();
    }
    #endregion Methods

}
