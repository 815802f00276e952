/*
 * Answers GET with the VeiculosAuditados list from the shared VeiculosAuditadosServices. The list
 * passes through the DeflateCompression filter.
 */
using Services._Shared;
using Entities._Shared;
using System.Web.Http;
using System.Collections.Generic;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers._Shared;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class VeiculosAuditadosController : ApiController
{
    #region Constructor
    private VeiculosAuditadosServices _veiculosAuditadosServices;

    public VeiculosAuditadosController()
    {
        // A new service is built per controller instance, and Web API creates a new controller for
        // each request.
        _veiculosAuditadosServices = new VeiculosAuditadosServices();
    }
    #endregion Constructor

    #region Methods
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<VeiculosAuditados> Get()
    {
        return _veiculosAuditadosServices.Get();
    }
    #endregion Methods

}
