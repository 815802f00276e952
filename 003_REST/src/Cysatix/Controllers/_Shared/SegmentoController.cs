/*
 * Answers GET with the Segmento list from the shared SegmentoServices.
 */
using Entities._Shared;
using Services._Shared;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers._Shared;

/// <summary>
/// Any origin, header and method may call cross-origin. This action returns its list without the
/// compression filter.
/// </summary>
[EnableCors(origins: "*", headers: "*", methods: "*")]
public class SegmentoController : ApiController
{
    #region Constructor
    private SegmentoServices _segmentoServices;

    public SegmentoController()
    {
        _segmentoServices = new SegmentoServices();
    }
    #endregion Constructor

    #region Methods
    public IEnumerable<Segmento> Get()
    {
        return _segmentoServices.Get();
    }
    #endregion Methods

}
