/*
 * Main HTTP surface for pareceres: listing, filtering, fetching, saving, approving, rejecting and
 * cancelling them, plus lookup lists for audit types, statuses, periods, circulations and
 * filiados. Most actions forward to one ParecerServices instance and return its result unchanged.
 * Two add logic here: CanEditParecer compares the parecer's start date with today, and
 * EnviarEmailParecer sends an email and records it only when the send succeeds.
 */
using Entities.Spa;
using Services.Spa;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities.Email;
using REST.Cysatix.Infrastructure;

namespace REST.MediaPlanner.Controllers.Spa
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ParecerController : ApiController
    {
        private readonly ParecerServices _parecerServices;

        public ParecerController()
        {
            _parecerServices = new ParecerServices();
        }

        // GET: api/Parecer
        [HttpGet, Route("parecer/")]
        public async System.Threading.Tasks.Task<IEnumerable<Parecer>> GetParecerList()
        {
            return await _parecerServices.GetParecerList();
        }

        // GET: api/Parecer
        [HttpGet, Route("parecer/{idParecer}")]
        public async System.Threading.Tasks.Task<Parecer> GetParecer(int idParecer)
        {
            return await _parecerServices.GetParecer(idParecer);
        }

        /// <summary>
        /// Shares the parecer/ route with the parameterless GET; the HTTP verb picks the action,
        /// and this POST binds a ParecerFilter from the body to narrow the list.
        /// </summary>
        [HttpPost, Route("parecer/")]
        public async System.Threading.Tasks.Task<IEnumerable<Parecer>> GetParecerList(ParecerFilter filter)
        {
            return await _parecerServices.GetParecerListByFilter(filter);
        }

        [HttpGet, Route("parecer/canEdit/{idParecer}")]
        public async System.Threading.Tasks.Task<bool> CanEditParecer(int idParecer)
        {
            // Only date parts are compared, so time of day is ignored: a start of today at 23:00
            // still allows editing, while a start of tomorrow returns false. DateTime.Now uses the
            // server's local clock.
            var inicioParecer = await _parecerServices.GetInicioParecer(idParecer);
            return inicioParecer.Date <= System.DateTime.Now.Date;
        }



        /// <summary>
        /// Filiado, circulation, month range and year all come from the route as integers and are
        /// forwarded unchanged.
        /// </summary>
        [HttpGet, Route("parecer/publicacoes/{idFiliado}/{idCirculacao}/{mesInicio}/{mesFim}/{ano}/")]
        public async System.Threading.Tasks.Task<IEnumerable<ParecerPublicacaoMySQL>> GetPublicacoes(int idFiliado, int idCirculacao, int mesInicio, int mesFim, int ano)
        {
            return await _parecerServices.GetPublicacoes(idFiliado, idCirculacao, mesInicio, mesFim, ano);
        }

        // POST: api/Parecer
        [HttpPost, Route("parecer/save")]
        public async System.Threading.Tasks.Task<int> SaveParecer(Parecer parecer)
        {
            return await _parecerServices.SaveParecer(parecer);
        }

        [HttpPost, Route("parecer/email")]
        public async System.Threading.Tasks.Task<Retorno> EnviarEmailParecer(Parecer parecer)
        {
            // The sender address and its password are read from app settings on every call to this
            // action.
            var EmailOrigem = System.Configuration.ConfigurationManager.AppSettings["FromEmailSPA"];
            var SenhaEmail = System.Configuration.ConfigurationManager.AppSettings["PasswordEmailSPA"];

            // Recipients, the CopiaOculta list, subject and body all come from the posted
            // parecer's EnviarEmail object, and the fourth argument is passed as null.
            var retorno = EmailManager.Send(
                EmailOrigem,
                SenhaEmail,
                parecer.EnviarEmail.Para,
                null,
                parecer.EnviarEmail.CopiaOculta,
                parecer.EnviarEmail.Assunto,
                parecer.EnviarEmail.Corpo,
                true
            );

            // The email is saved only after a successful send; on failure nothing is written and
            // the Retorno is still returned, so the caller must check resultado.
            if (retorno.resultado)
            {
                //se email foi enviado com sucesso, salva no banco
                await _parecerServices.SaveEmailParecer(parecer);
            }

            return retorno;
        }

        /// <summary>
        /// This and the next four GET routes take no parameters and return lookup lists straight
        /// from the service.
        /// </summary>
        [HttpGet, Route("tipoauditoria/")]
        public async System.Threading.Tasks.Task<IEnumerable<TipoAuditoria>> GetTipoAuditoriaList()
        {
            return await _parecerServices.GetTipoAuditoriaList();
        }

        [HttpGet, Route("status/")]
        public async System.Threading.Tasks.Task<IEnumerable<StatusParecer>> GetStatusList()
        {
            return await _parecerServices.GetStatusList();
        }

        [HttpGet, Route("periodo/")]
        public async System.Threading.Tasks.Task<IEnumerable<Periodo>> GetPeriodoList()
        {
            return await _parecerServices.GetPeriodoList();
        }

        [HttpGet, Route("circulacao/")]
        public async System.Threading.Tasks.Task<IEnumerable<Circulacao>> GetCirculacaoList()
        {
            return await _parecerServices.GetCirculacaoList();
        }

        [HttpGet, Route("filiado/")]
        public async System.Threading.Tasks.Task<IEnumerable<Entities.Spa.Filiado>> GetFiliadoList()
        {
            return await _parecerServices.GetFiliadoList();
        }

        //GET: api/Parecer/ultimaAuditoria/1
        [HttpGet, Route("ultimaAuditoria/{idEditora}")]
        public async System.Threading.Tasks.Task<Parecer> GetUltimaAuditoria(int idEditora)
        {
            // Keyed by idEditora from the route, not by a parecer id.
            return await _parecerServices.GetUltimaAuditoria(idEditora);
        }

        //GET: api/Parecer/textos/1
        [HttpGet, Route("textos/{idParecer}")]
        public async System.Threading.Tasks.Task<IEnumerable<ParecerRelatorio>> GetTextosModeloByParecerId(int idParecer)
        {
            return await _parecerServices.GetTextosModeloByParecerId(idParecer);
        }

        /// <summary>
        /// The list-saving POSTs take the whole collection from the body and pass it in a single
        /// call, so the service receives every item together.
        /// </summary>
        [HttpPost, Route("publicacaoModalidades/save")]
        public async System.Threading.Tasks.Task SavePublicacaoModalidades(List<PublicacaoModalidade> publicacaoModalidades)
        {
            await _parecerServices.SavePublicacaoModalidades(publicacaoModalidades);
        }

        [HttpPost, Route("parecerRelatorio/save")]
        public async System.Threading.Tasks.Task SaveParecerRelatorio(List<ParecerRelatorio> parecerRelatorio)
        {
            await _parecerServices.SaveParecerRelatorio(parecerRelatorio);
        }

        /// <summary>
        /// Rejection needs only the id in the route, whereas approval below takes a list of
        /// ParecerPublicacao from the body.
        /// </summary>
        [HttpPost, Route("parecer/rejeitar/{idParecer}")]
        public async System.Threading.Tasks.Task RejeitarParecer(int idParecer)
        {
            await _parecerServices.RejeitarParecer(idParecer);
        }

        [HttpPost, Route("parecer/aprovar")]
        public async System.Threading.Tasks.Task AprovarParecer(List<ParecerPublicacao> parecerPublicacoes)
        {
            await _parecerServices.AprovarParecer(parecerPublicacoes);
        }

        /// <summary>
        /// Cancellation takes a request model from the body rather than an id in the route.
        /// </summary>
        [HttpPost, Route("parecer/cancelar")]
        public async System.Threading.Tasks.Task CancelarParecer(CancelarParecerRequestModel cancelarParecer)
        {
            await _parecerServices.CancelarParecer(cancelarParecer);

        }

       


    }
}
