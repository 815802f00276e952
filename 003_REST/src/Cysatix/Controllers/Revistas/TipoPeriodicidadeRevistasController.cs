/*
 * Answers GET with the TipoPeriodicidade list from the Revistas TipoPeriodicidadeServices.
 */
using Entities._Shared;
using Services.Revistas;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Revistas;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class TipoPeriodicidadeRevistasController : ApiController
{
    #region Constructor
    private TipoPeriodicidadeServices _tipoPeriodicidadeServices;

    public TipoPeriodicidadeRevistasController()
    {
        _tipoPeriodicidadeServices = new TipoPeriodicidadeServices();
    }
    #endregion Constructor

    #region Methods
    /// <summary>
    /// The list goes through the DeflateCompression filter. The action takes no parameters, so
    /// every GET to this controller reaches it.
    /// </summary>
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<TipoPeriodicidade> Get()
    {
        return _tipoPeriodicidadeServices.Get();
    }
    #endregion Methods

}
