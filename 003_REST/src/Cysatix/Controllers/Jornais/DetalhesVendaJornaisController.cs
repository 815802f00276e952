/*
 * Exposes one POST endpoint. It passes the Filtros from the body to the Jornais
 * DetalhesVendaServices and returns the resulting DetalhesVenda sequence.
 */
using Entities.Jornais;
using Entities._Shared;
using Services.Jornais;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Jornais;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class DetalhesVendaJornaisController : ApiController
{
    #region Constructor
    private DetalhesVendaServices _detalhesVendaServices;

    public DetalhesVendaJornaisController()
    {
        _detalhesVendaServices = new DetalhesVendaServices();
    }
    #endregion Constructor

    #region Methods
    /// <summary>
    /// The returned sequence goes through the DeflateCompression filter before Web API writes the
    /// response.
    /// </summary>
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<DetalhesVenda> Post([FromBody] Filtros filtros)
    {
        return _detalhesVendaServices.Post(filtros);
    }
    #endregion Methods

}
