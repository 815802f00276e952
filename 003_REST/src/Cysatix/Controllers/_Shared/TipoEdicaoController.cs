/*
 * Answers GET with the TipoEdicao list from Services._Shared. TipoEdicaoJornaisController serves
 * the same entity type from the Jornais service.
 */
using Entities._Shared;
using Services._Shared;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers._Shared;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class TipoEdicaoController : ApiController
{
    #region Constructor
    private TipoEdicaoServices _tipoEdicaoServices;

    public TipoEdicaoController()
    {
        _tipoEdicaoServices = new TipoEdicaoServices();
    }
    #endregion Constructor

    #region Methods
    /// <summary>
    /// Unlike the Jornais variant, this action has no DeflateCompression filter.
    /// </summary>
    public IEnumerable<TipoEdicao> Get()
    {
        return _tipoEdicaoServices.Get();
    }
    #endregion Methods
}
