/*
 * Answers GET with the TipoMovimento list that the Jornais TipoMovimentoServices returns. The list
 * passes through the DeflateCompression filter.
 */
using Entities.Jornais;
using Services.Jornais;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Jornais;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class TipoMovimentoJornaisController : ApiController
{
    #region Constructor
    private TipoMovimentoServices _tipoMovimentoServices;

    public TipoMovimentoJornaisController()
    {
        _tipoMovimentoServices = new TipoMovimentoServices();
    }
    #endregion Constructor

    #region Methods
    /// <summary>
    /// The action takes no parameters, so every GET to this controller reaches it.
    /// </summary>
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<TipoMovimento> Get()
    {
        return _tipoMovimentoServices.Get();
    }
    #endregion Methods

}
