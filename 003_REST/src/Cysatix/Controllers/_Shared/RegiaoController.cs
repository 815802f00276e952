/*
 * Serves Regiao data from the shared RegiaoServices. A parameterless GET returns all regions, and
 * a GET with an id returns one.
 */
using Services._Shared;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities._Shared;

namespace REST.Cysatix.Controllers._Shared;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class RegiaoController : ApiController
{
    #region Constructor
    private RegiaoServices _regiaoServices;

    public RegiaoController()
    {
        _regiaoServices = new RegiaoServices();
    }
    #endregion Constructor

    #region Methods
    public IEnumerable<Regiao> Get()
    {
        return _regiaoServices.Get();
    }

    /// <summary>
    /// Web API chooses this overload only when an id value is present in the route or the query
    /// string.
    /// </summary>
    public Regiao Get(int id)
    {
        return _regiaoServices.Get(id);
    }
    #endregion Methods

}
