/*
 * Exposes one POST endpoint. It passes the Filtros from the body to the Jornais
 * DetalhesRegiaoServices and returns that service's DetalhesRegiao sequence unchanged.
 */
using Entities.Jornais;
using Entities._Shared;
using Services.Jornais;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Jornais;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class DetalhesRegiaoJornaisController : ApiController
{
    #region Constructor
    private DetalhesRegiaoServices _detalhesRegiaoServices;

    public DetalhesRegiaoJornaisController()
    {
        _detalhesRegiaoServices = new DetalhesRegiaoServices();
    }
    #endregion Constructor

    #region Methods
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<DetalhesRegiao> Post([FromBody] Filtros filtros)
    {
        // A missing body binds filtros as null, and it is passed on without a check, so the
        // service decides the outcome.
        return _detalhesRegiaoServices.Post(filtros);
    }
    #endregion Methods

}
