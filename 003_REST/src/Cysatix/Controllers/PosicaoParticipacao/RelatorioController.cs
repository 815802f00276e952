/*
 * Serves a GET endpoint listing Relatorio entries straight from RelatorioServices.Get. Each
 * request's controller constructs its own service, and the action applies the DeflateCompression
 * filter attribute.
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
    public class RelatorioController : ApiController
    {
        private RelatorioServices _relatorioServices;
        public RelatorioController()
        {
            _relatorioServices = new RelatorioServices();
        }

        [DeflateCompression]
        public IEnumerable<Relatorio> Get()
        {
            return _relatorioServices.Get();
        }
    }
}
