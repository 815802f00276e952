/*
 * Reads and saves certificate periods through PeriodoCertificadosServices on the single route
 * intranet/periodoCertificados, where the HTTP verb selects the action. GET returns the stored
 * list and POST sends a whole collection from the body. The POST maps the service's exact "OK" to
 * a fixed success text and prefixes any other result with the [PERIODO CERTIFICADOS] tag.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities.Intranet.PeriodoCertificados;
using Services;

namespace REST.MediaPlanner.Controllers.Intranet
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class PeriodoCertificadosController : ApiController
    {
        private readonly PeriodoCertificadosServices _periodoCertificadosServices;

        public PeriodoCertificadosController()
        {
            _periodoCertificadosServices = new PeriodoCertificadosServices();
        }

        [HttpGet]
        [Route("intranet/periodoCertificados")]
        public async Task<IEnumerable<PeriodoCertificados>> Get()
        {
            return await _periodoCertificadosServices.Get();
        }

        [HttpPost]
        [Route("intranet/periodoCertificados")]
        public async Task<string> Post(IEnumerable<PeriodoCertificados> periodoCertificados)
        {
            // The whole collection goes to the service in one call, so one string reports the
            // outcome for all items.
            var retorno = await _periodoCertificadosServices.Post(periodoCertificados);

            retorno = retorno == "OK" ? "[PERIODO CERTIFICADOS] - Atualizada com sucesso!" : $"[PERIODO CERTIFICADOS] - {retorno}";

            return retorno;
        }
    }
}
