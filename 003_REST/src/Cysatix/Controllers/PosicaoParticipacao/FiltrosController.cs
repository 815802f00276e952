/*
 * Accepts a Filtros object from the POST body and returns the ResultadoRelatorio built by
 * FiltrosServices.Post. The controller adds no checks, so an empty or unbound body reaches the
 * service as it is.
 */
using Services.PosicaoParticipacao;
using Entities.PosicaoParticipacao;
using System.Web.Http;
using REST.Cysatix.Filters;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.PosicaoParticipacao
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class FiltrosController : ApiController
    {
        private FiltrosServices _filtrosServices;
        public FiltrosController()
        {
            _filtrosServices = new FiltrosServices();
        }

        [DeflateCompression]
        public ResultadoRelatorio Post([FromBody]Filtros filtros)
        {
            return _filtrosServices.Post(filtros);
        }
    }
}
