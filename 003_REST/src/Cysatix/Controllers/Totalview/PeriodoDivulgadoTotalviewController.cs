/*
 * Answers GET with the PeriodoDivulgado for the plataforma given in the query string, taken from
 * the Totalview PeriodoDivulgadoServices.
 */
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Totalview;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class PeriodoDivulgadoTotalviewController : ApiController
{
    #region Constructor
    /// <summary>
    /// The type is written fully qualified because the file imports no Services namespace, and
    /// other Services namespaces also declare a PeriodoDivulgadoServices.
    /// </summary>
    private Services.Totalview.PeriodoDivulgadoServices _periodoDivulgadoServices;

    public PeriodoDivulgadoTotalviewController()
    {
        _periodoDivulgadoServices = new Services.Totalview.PeriodoDivulgadoServices();
    }
    #endregion Constructor

    #region Methods
    [REST.Cysatix.Filters.DeflateCompression]
    public Entities._Shared.PeriodoDivulgado Get([FromUri] string plataforma)
    {
        return _periodoDivulgadoServices.Get(plataforma);
    }
    #endregion Methods
}
