/*
 * Exposes a GET endpoint, reached through the convention route in WebApiConfig, that returns the
 * audited vehicle list from the service and gzip-compresses the serialized JSON through the
 * DeflateCompression filter.
 */
using Entities._Shared;
using REST.Cysatix.Filters;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers._Shared
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class VeiculosOOHAuditadosController : ApiController
    {
        private Services._Shared.VeiculosOOHAuditadosServices _veiculosOOHAuditadosServices;

        public VeiculosOOHAuditadosController()
        {
            _veiculosOOHAuditadosServices = new Services._Shared.VeiculosOOHAuditadosServices();
        }

        [DeflateCompression]
        public IEnumerable<VeiculosAuditados> Get()
        {
            return _veiculosOOHAuditadosServices.Get();
        }
    }
}
