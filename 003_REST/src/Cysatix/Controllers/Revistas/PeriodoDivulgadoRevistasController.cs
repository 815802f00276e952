/*
 * Answers GET with the PeriodoDivulgado value from the Revistas PeriodoDivulgadoServices.
 */
using Entities._Shared;
using Services.Revistas;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Revistas;

/// <summary>
/// Any origin, header and method may call cross-origin. The response passes through the
/// DeflateCompression filter.
/// </summary>
[EnableCors(origins: "*", headers: "*", methods: "*")]
public class PeriodoDivulgadoRevistasController : ApiController
{
    #region Constructor
    private PeriodoDivulgadoServices _periodoDivulgadoServices;

    public PeriodoDivulgadoRevistasController()
    {
        _periodoDivulgadoServices = new PeriodoDivulgadoServices();
    }
    #endregion Constructor

    #region Methods
    [REST.Cysatix.Filters.DeflateCompression]
    public PeriodoDivulgado Get()
    {
        return _periodoDivulgadoServices.Get();
    }
    #endregion Methods
}
