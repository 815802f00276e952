/*
 * Answers GET with the TipoEdicao list from the Jornais TipoEdicaoServices. The shared
 * TipoEdicaoController returns the same entity type from Services._Shared, but without the
 * compression filter.
 */
using Entities._Shared;
using Services.Jornais;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Jornais;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class TipoEdicaoJornaisController : ApiController
{
    #region Constructor
    private TipoEdicaoServices _tipoEdicaoServices;

    public TipoEdicaoJornaisController()
    {
        _tipoEdicaoServices = new TipoEdicaoServices();
    }
    #endregion Constructor

    #region Methods
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<TipoEdicao> Get()
    {
        return _tipoEdicaoServices.Get();
    }
    #endregion Methods

}
