/*
 * Answers GET with the single PeriodoDivulgado value from the Gratuitos PeriodoDivulgadoServices
 * and takes no input.
 */
using Entities._Shared;
using Services.Gratuitos;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Gratuitos;

/// <summary>
/// Allows any origin, header and method, so browser pages served from other hosts can call this
/// endpoint.
/// </summary>
[EnableCors(origins: "*", headers: "*", methods: "*")]
public class PeriodoDivulgadoGratuitosController : ApiController
{
    #region Constructor
    private PeriodoDivulgadoServices _periodoDivulgadoServices;

    public PeriodoDivulgadoGratuitosController()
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
