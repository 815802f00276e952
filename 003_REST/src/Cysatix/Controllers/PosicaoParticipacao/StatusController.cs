/*
 * Returns the Status list from StatusServices.Get on GET without changing it. A fresh service
 * instance is created with each controller, and so with each request.
 */
using Services.PosicaoParticipacao;
using Entities.PosicaoParticipacao;
using System.Collections.Generic;
using System.Web.Http;
using REST.Cysatix.Filters;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.PosicaoParticipacao
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class StatusController : ApiController
    {
        private StatusServices _statusServices;
        public StatusController()
        {
            _statusServices = new StatusServices();
        }

        [DeflateCompression]
        public IEnumerable<Status> Get()
        {
            return _statusServices.Get();
        }
    }
}
