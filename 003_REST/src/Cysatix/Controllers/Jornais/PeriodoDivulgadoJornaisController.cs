/*
 * Answers GET with the PeriodoDivulgado value from the Jornais PeriodoDivulgadoServices.
 */
using Entities._Shared;
using Services.Jornais;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Jornais;

/// <summary>
/// Any origin, header and method may call cross-origin. The compressed result is the same object
/// the service returns.
/// </summary>
[EnableCors(origins: "*", headers: "*", methods: "*")]
public class PeriodoDivulgadoJornaisController : ApiController
{
    #region Constructor
    private PeriodoDivulgadoServices _periodoDivulgadoServices;

    public PeriodoDivulgadoJornaisController()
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
