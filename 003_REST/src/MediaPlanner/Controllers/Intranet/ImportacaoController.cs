/*
 * Triggers import jobs in ImportacaoServices, one endpoint per data area, and turns each job's
 * string result into a readable message. Each POST forwards the FiltroImportacao from the request
 * body to the matching service method, and the two GET endpoints run the index jobs with no
 * filter. Every method follows one convention: the exact string "OK" is replaced by a fixed
 * success text tagged with the area, and any other value is returned with that tag prefixed.
 * Callers tell success from failure only by that text.
 */
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities.Intranet.Importacao;
using Services;

namespace REST.MediaPlanner.Controllers.Intranet
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ImportacaoController : ApiController
    {
        // DECLARACAO
        private readonly ImportacaoServices _importacaoServices;

        // CONSTRUTOR
        public ImportacaoController()
        {
            // Web API builds a new controller per request, so each request gets its own service
            // instance.
            _importacaoServices = new ImportacaoServices();
        }

        [HttpGet]
        [Route("intranet/importacao/filtros")]
        public async Task<FiltrosImportacao> GetFiltros()
        {
            return await _importacaoServices.GetFiltros();
        }

        [HttpPost]
        [Route("intranet/importacao/filiados")]
        public async Task<string> Filiados(FiltroImportacao filtro)
        {
            // filtro has no [FromBody], but Web API binds a complex type from the body by default.
            var retorno = await _importacaoServices.Filiados(filtro);

            // "OK" becomes "[FILIADOS] - Importação finalizada com sucesso!", "Timeout" becomes
            // "[FILIADOS] - Timeout", and a null result becomes "[FILIADOS] - " because
            // interpolating null adds nothing.
            retorno = retorno == "OK" ? "[FILIADOS] - Importação finalizada com sucesso!" : $"[FILIADOS] - {retorno}";

            return retorno;
        }

        [HttpPost]
        [Route("intranet/importacao/publicacoes")]
        public async Task<string> Publicacoes(FiltroImportacao filtro)
        {
            var retorno = await _importacaoServices.Pubicacoes(filtro);

            retorno = retorno == "OK" ? "[PUBLICAÇÕES] - Importação finalizada com sucesso!" : $"[PUBLICAÇÕES] - {retorno}";

            return retorno;
        }

        [HttpPost]
        [Route("intranet/importacao/jornais")]
        public async Task<string> Jornais(FiltroImportacao filtro)
        {
            var retorno = await _importacaoServices.Jornais(filtro);

            retorno = retorno == "OK" ? "[JORNAIS] - Importação finalizada com sucesso!" : $"[JORNAIS] - {retorno}";

            return retorno;
        }
        [HttpPost]
        [Route("intranet/importacao/jornais/complementar")]
        public async Task<string> JornaisComplementar(FiltroImportacao filtro)
        {
            // Each jornais sub-route calls its own service method. The routes differ only in the
            // tag that clients see as the prefix of the result.
            var retorno = await _importacaoServices.JornaisComplementar(filtro);

            retorno = retorno == "OK" ? "[JORNAIS COMPLEMENTAR] - Importação finalizada com sucesso!" : $"[JORNAIS COMPLEMENTAR] - {retorno}";

            return retorno;
        }
        [HttpPost]
        [Route("intranet/importacao/jornais/diasdasemana")]
        public async Task<string> JornaisDiasDaSemana(FiltroImportacao filtro)
        {
            var retorno = await _importacaoServices.JornaisDiasDaSemana(filtro);

            retorno = retorno == "OK" ? "[JORNAIS DIAS DA SEMANA] - Importação finalizada com sucesso!" : $"[JORNAIS DIAS DA SEMANA] - {retorno}";

            return retorno;
        }
        [HttpPost]
        [Route("intranet/importacao/jornais/regionais")]
        public async Task<string> JornaisRegionais(FiltroImportacao filtro)
        {
            var retorno = await _importacaoServices.JornaisRegionais(filtro);

            retorno = retorno == "OK" ? "[JORNAIS REGIONAIS] - Importação finalizada com sucesso!" : $"[JORNAIS REGIONAIS] - {retorno}";

            return retorno;
        }
        [HttpPost]
        [Route("intranet/importacao/jornais/regionaisavulsaassinatura")]
        public async Task<string> JornaisRegionaisAvulsaAssinatura(FiltroImportacao filtro)
        {
            var retorno = await _importacaoServices.JornaisRegionaisAvulsaAssinatura(filtro);

            // The test is exact and case-sensitive, so "ok" or "OK " from the service is returned
            // as if it were an error text.
            retorno = retorno == "OK" ? "[JORNAIS REGIONAIS AVULSA/ASSINATURA] - Importação finalizada com sucesso!" : $"[JORNAIS REGIONAIS AVULSA/ASSINATURA] - {retorno}";

            return retorno;
        }

        [HttpPost]
        [Route("intranet/importacao/revistas")]
        public async Task<string> Revistas(FiltroImportacao filtro)
        {
            // Revistas and its complementar and discriminacao variants repeat the same
            // call-then-tag pattern with their own tags.
            var retorno = await _importacaoServices.Revistas(filtro);

            retorno = retorno == "OK" ? "[REVISTAS] - Importação finalizada com sucesso!" : $"[REVISTAS] - {retorno}";

            return retorno;
        }
        [HttpPost]
        [Route("intranet/importacao/revistas/complementar")]
        public async Task<string> RevistasComplementar(FiltroImportacao filtro)
        {
            var retorno = await _importacaoServices.RevistasComplementar(filtro);

            retorno = retorno == "OK" ? "[REVISTAS COMPLEMENTAR] - Importação finalizada com sucesso!" : $"[REVISTAS COMPLEMENTAR] - {retorno}";

            return retorno;
        }
        [HttpPost]
        [Route("intranet/importacao/revistas/discriminacao")]
        public async Task<string> RevistasDiscriminacao(FiltroImportacao filtro)
        {
            var retorno = await _importacaoServices.RevistasDiscriminacao(filtro);

            retorno = retorno == "OK" ? "[REVISTAS DISCRIMINAÇÃO] - Importação finalizada com sucesso!" : $"[REVISTAS DISCRIMINAÇÃO] - {retorno}";

            return retorno;
        }

        [HttpGet]
        [Route("intranet/importacao/jornais/index")]
        public async Task<string> JornaisIndex()
        {
            // Index jobs take no filter and are exposed as GET. Their success text says only
            // "finalizado com sucesso!", without "Importação".
            var retorno = await _importacaoServices.JornaisIndex();

            retorno = retorno == "OK" ? "[JORNAIS INDEX] - finalizado com sucesso!" : $"[JORNAIS INDEX] - {retorno}";

            return retorno;
        }
        [HttpGet]
        [Route("intranet/importacao/revistas/index")]
        public async Task<string> RevistasIndex()
        {
            var retorno = await _importacaoServices.RevistasIndex();

            retorno = retorno == "OK" ? "[REVISTAS INDEX] - finalizado com sucesso!" : $"[REVISTAS INDEX] - {retorno}";

            return retorno;
        }
    }
}
