/*
 * Exposes one POST endpoint. It passes the Filtros from the body to the Jornais TotalGeralServices
 * and returns ListaVeiculos entities, not a separate total type.
 */
using Entities.Jornais;
using Entities._Shared;
using Services.Jornais;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Jornais;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class TotalGeralJornaisController : ApiController
{
    #region Constructor
    private TotalGeralServices _totalGeralServices;

    public TotalGeralJornaisController()
    {
        _totalGeralServices = new TotalGeralServices();
    }
    #endregion Constructor

    #region Methods
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<ListaVeiculos> Post([FromBody] Filtros filtros)
    {
        // The service's sequence is returned as is and goes through the DeflateCompression filter.
        return _totalGeralServices.Post(filtros);
    }
    #endregion Methods

}
