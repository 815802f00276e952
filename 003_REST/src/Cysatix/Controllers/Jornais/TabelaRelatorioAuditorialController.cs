/*
 * Answers GET with the TabelaRelatorioAuditoria rows from RelatorioAuditoriaServices.GetTable, the
 * same service type that the RelatorioAuditorial routes use. The rows pass through the
 * DeflateCompression filter.
 */
using Entities.Relatorios;
using Entities._Shared;
using Services.Jornais;
using Services.Relatorios;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Jornais;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class TabelaRelatorioAuditorialController : ApiController
{
    #region Constructor
    private RelatorioAuditoriaServices _relatorioAuditoriaServices;

    public TabelaRelatorioAuditorialController()
    {
        // The field holds a new service for each controller instance.
        _relatorioAuditoriaServices = new RelatorioAuditoriaServices();
    }
    #endregion Constructor

    #region Methods
    [REST.Cysatix.Filters.DeflateCompression]
    public IEnumerable<TabelaRelatorioAuditoria> Get()
    {
        return _relatorioAuditoriaServices.GetTable();
    }
    #endregion Methods

}
