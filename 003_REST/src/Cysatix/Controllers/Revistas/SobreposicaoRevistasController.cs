/*
 * Exposes one POST endpoint. It passes the Filtros from the body to the Revistas
 * SobreposicaoServices and returns the resulting Sobreposicao sequence.
 */
using Entities._Shared;
using Services.Revistas;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Revistas;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class SobreposicaoRevistasController : ApiController
{
    #region Constructor
    private SobreposicaoServices _sobreposicaoServices;

    public SobreposicaoRevistasController()
    {
        _sobreposicaoServices = new SobreposicaoServices();
    }
    #endregion Constructor

    #region Methods
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<Sobreposicao> Post([FromBody] Filtros filtros)
    {
        // filtros goes to the service exactly as bound, including null when the body is empty.
        return _sobreposicaoServices.Post(filtros);
    }
    #endregion Methods

}
