/*
 * Answers GET with the Plataforma list from the shared PlataformaServices, without the compression
 * filter.
 */
using Services._Shared;
using System.Web.Http.Cors;
using System.Web.Http;
using System.Collections.Generic;
using Entities._Shared;

namespace REST.Cysatix.Controllers._Shared;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class PlataformaController : ApiController
{
    #region Constructor
    private PlataformaServices _plataformaServices;

    /// <summary>
    /// Each controller instance, and so each request, builds its own PlataformaServices.
    /// </summary>
    public PlataformaController()
    {
        _plataformaServices = new PlataformaServices();
    }
    #endregion Constructor

    #region Methods
    public IEnumerable<Plataforma> Get()
    {
        return _plataformaServices.Get();
    }
    #endregion Methods

}
