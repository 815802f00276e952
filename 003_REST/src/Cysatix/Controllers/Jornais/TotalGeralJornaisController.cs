using REST.Cysatix.Entities.Jornais;
using REST.Cysatix.Entities._Shared;
using REST.Cysatix.Services.Jornais;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Jornais;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class TotalGeralJornaisController : ApiController
{
    #region Constructor
    private TotalGeralServices _totalGeralServices;

    public TotalGeralJornaisController()
    {
        _totalGeralServices = new TotalGeralServices();
    }
    #endregion Constructor

    #region Methods
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<ListaVeiculos> Post([FromBody] Filtros filtros)
    {
        return _totalGeralServices.Post(filtros);
    }
    #endregion Methods

}
