/*
 * Answers GET with the shared TipoVenda entities from the Jornais TipoVendaServices. The list
 * passes through the DeflateCompression filter.
 */
using Entities._Shared;
using Services.Jornais;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Jornais;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class TipoVendaJornaisController : ApiController
{
    #region Constructor
    private TipoVendaServices _tipoVendaServices;

    public TipoVendaJornaisController()
    {
        _tipoVendaServices = new TipoVendaServices();
    }
    #endregion Constructor

    #region Methods
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<TipoVenda> Get()
    {
        return _tipoVendaServices.Get();
    }
    #endregion Methods

}
