/*
 * Answers GET with the Agencia list from the shared AgenciasServices. The list passes through the
 * DeflateCompression filter.
 */
using Services._Shared;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities._Shared;

namespace REST.Cysatix.Controllers._Shared;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class AgenciasController : ApiController
{
    #region Constructor
    private AgenciasServices _agenciasServices;

    public AgenciasController()
    {
        // Web API creates a new controller per request, so each request gets its own service
        // instance.
        _agenciasServices = new AgenciasServices();
    }
    #endregion Constructor

    #region Methods
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<Agencia> Get()
    {
        return _agenciasServices.Get();
    }

    #endregion Methods

}
