/*
 * Manages RelatorioAuditoria records through RelatorioAuditoriaServices on three attribute routes.
 * A GET lists all of them, a POST with a body adds or updates one, and a POST with a number in the
 * URL removes by that number.
 */
using Entities.Relatorios;
using Services.Relatorios;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Jornais;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class RelatorioAuditorialController : ApiController
{
    #region Constructor
    private RelatorioAuditoriaServices _relatorioAuditoriaServices;

    public RelatorioAuditorialController()
    {
        _relatorioAuditoriaServices = new RelatorioAuditoriaServices();
    }
    #endregion Constructor

    #region Methods
    [HttpGet]
    [Route("Relatorio/RelatorioAuditorial")]
    public IEnumerable<RelatorioAuditoria> Get()
    {
        return _relatorioAuditoriaServices.GetAll();
    }

    /// <summary>
    /// Returns the service's bool for adding or updating the posted model. The model is passed on
    /// without a null check.
    /// </summary>
    [HttpPost]
    [Route("Relatorio/RelatorioAuditorial")]
    public bool Post([FromBody] RelatorioAuditoria model)
    {
        return _relatorioAuditoriaServices.AddOrUpdate(model);
    }

    /// <summary>
    /// The {ano} segment is what separates this route from the body-taking Post. A POST to
    /// Relatorio/RelatorioAuditorial/{ano} carrying a number calls Remove with it.
    /// </summary>
    [HttpPost]
    [Route("Relatorio/RelatorioAuditorial/{ano}")]
    public bool Post(int ano)
    {
        return _relatorioAuditoriaServices.Remove(ano);
    }
    #endregion Methods

}
