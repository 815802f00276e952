/*
 * Serves Estado data from the shared EstadoServices. A parameterless GET returns all of them, and
 * a GET with an id returns one.
 */
using Entities._Shared;
using Services._Shared;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers._Shared;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class EstadoController : ApiController
{
    #region Constructor
    private EstadoServices _estadoServices;

    public EstadoController()
    {
        _estadoServices = new EstadoServices();
    }
    #endregion Constructor

    #region Methods
    public IEnumerable<Estado> Get()
    {
        return _estadoServices.Get();
    }

    /// <summary>
    /// id is bound from the route or the query string. Whatever the service returns for an unknown
    /// id is passed back as is.
    /// </summary>
    public Estado Get(int id)
    {
        return _estadoServices.Get(id);
    }
    #endregion Methods

}
