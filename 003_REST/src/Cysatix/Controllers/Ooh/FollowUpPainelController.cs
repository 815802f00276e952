/*
 * Drives the OOH campaign follow-up panel: listing a user's campaigns, listing follow-up entries
 * for one campaign, and approving or rejecting a campaign. The read actions forward directly to
 * FollowUpPainelServices. Each write action calls the service first. If the service returns
 * non-null, the action builds an HTML e-mail, sends it through EmailManager with a fixed copy
 * address and returns true. If the service returns null, no e-mail is sent and the action returns
 * false. Every free-text field from the request is HTML-encoded before it is placed in a message
 * body.
 */
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities._Enum;
using REST.Cysatix.Infrastructure;
using System.Collections.Generic;
using Entities._Shared;
using Entities.Ooh;
using System.Linq;
using System.Web;
using REST.Cysatix.Filters;
using Newtonsoft.Json.Linq;
using Services.FollowUp;

namespace REST.Cysatix.Controllers.Ooh
{
    /// <summary>
    /// Controller CRUD completo de FollowUpPainelController.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class FollowUpPainelController : ApiController
    {
        #region [ Field ]

        /// <summary>
        /// Single service instance used by all four actions of this controller.
        /// </summary>
        private FollowUpPainelServices _followUpPainelServices;

        #endregion [ Field ]

        #region [ Constructor ]

        public FollowUpPainelController()
        {
            // A new service is created for every controller instance, so nothing is shared between
            // requests.
            _followUpPainelServices = new FollowUpPainelServices();
        }

        #endregion [ Constructor ]

        #region [ Get ]        

        /// <summary>
        /// Método IEnumerable<FollowUp> buscar campanhas por User.
        /// </summary>
        /// <param name="user">User.</param>
        /// <returns>IEnumerable<FollowUp></returns>
        [DeflateCompression]
        [HttpPost]
        public async Task<IEnumerable<FollowUp>> Campanhas([FromBody]User user)
            => await _followUpPainelServices.Campanhas(user);

        /// <summary>
        /// Método IEnumerable<FollowUp> buscar relatorios por IdCampanha.
        /// </summary>
        /// <param name="idCampanha">Id campanha.</param>
        /// <returns>IEnumerable<FollowUp></returns>
        [DeflateCompression]
        [HttpPost]
        [Route("ooh/FollowUpPainel/{idCampanha}")]
        public async Task<IEnumerable<FollowUp>> FollowUp([FromUri]int idCampanha, [FromBody]User user)
            => await _followUpPainelServices.FollowUp(idCampanha, user);

        #endregion [ Get ]

        #region [ Post ]

        /// <summary>
        /// Método FollowUpAprovar em que aprova a campanha.
        /// </summary>
        /// <param name="followUp">Objeto FollowUp.</param>
        [DeflateCompression]
        [HttpPost]
        [Route("ooh/FollowUpPainel/Aprovar/{idProfile}/{idFiliado}")]
        public async Task<bool> FollowUpAprovar([FromUri]int idProfile, [FromUri]int idFiliado, [FromBody]FollowUp followUp)
        {
            // The link placed in the approval e-mail starts as the production portal; the
            // request's host then decides whether the development or local portal is used instead.
            string url = "https://portal.example/";
            // The checks run in order, so a host containing both "dev" and "local" gets the
            // development link. A host such as localhost:5000 contains only "local" and gets the
            // local link.
            if (HttpContext.Current.Request.Url.Authority.Contains("dev"))
                url = "https://new.portal.example/";
            else if (HttpContext.Current.Request.Url.Authority.Contains("local"))
                url = "https://local.portal.example/";
            // The service returns a pair: Item1 is passed to Send as the recipient, and Item2 is
            // the status text shown in the message. A null result skips the e-mail entirely.
            var aprova = await _followUpPainelServices.FollowUpAprovar(idProfile, idFiliado, followUp);
            if (aprova != null)
            {
                string cc = "auditoria_ooh@portal.example";
                string assunto = $"QUAVOMEX DOOH/OOH - Campanha follow-up - {followUp.IdCampanha}";
                // The default body shows the new status, the campaign data and the portal link.
                // Request text is HTML-encoded because it lands in HTML markup. IdCampanha is an
                // int and url comes from the fixed choices above, so both are inserted directly.
                string msg = $@"Foi alterado o status da campanha:<br>
                            <br>
                            <span style='color:blue'><b>Status: {HttpUtility.HtmlEncode(aprova.Item2)}</b></span><br>
                            <br>
                            Campanha: {followUp.IdCampanha} - {HttpUtility.HtmlEncode(followUp.Titulo)}<br>
                            Anunciante: {HttpUtility.HtmlEncode(followUp.Anunciante)}<br>
                            Produto: {HttpUtility.HtmlEncode(followUp.Marca)}<br>
                            Agência: {HttpUtility.HtmlEncode(followUp.Agencia)}<br>
                            Veículo: {HttpUtility.HtmlEncode(followUp.Veiculo)}<br>
                            Veículo do PI: {HttpUtility.HtmlEncode(followUp.VeiculoPI)}<br>
                            Usuário: {HttpUtility.HtmlEncode(followUp.Usuario)}<br>
                            E-mail do Usuário: {HttpUtility.HtmlEncode(followUp.EmailUsuario)}<br>
                            <br>
                            Clique no link abaixo e acesse o menu MINHA CONTA > OOH > Follow-up Campanha<br>
                            <a href='{url}'>{url}</a><br>
                            <br>
                            <span style='color:red'><b>Por favor verifique a atualização ocorrida e os próximos passos que, eventualmente, dependem de sua atuação.</b><span>";

                // string.Contains is an ordinal, case-sensitive match. A status containing
                // "Aceito" switches both subject and body to the accepted variant; any other
                // status keeps the default message built above.
                if (aprova.Item2.Contains("Aceito"))
                {
                    assunto = $"[ACEITO] QUAVOMEX DOOH/OOH - Campanha follow-up - {followUp.IdCampanha}";
                    // The accepted body lowercases the status for inline use and, unlike the
                    // default body, has no portal link.
                    msg = $@"O relatório entregue foi <span style='color:blue'><b>{HttpUtility.HtmlEncode(aprova.Item2.ToLower())}</b></span>, favor verificar em nosso sistema de auditoria de OOH.
                            <br>
                            Segue abaixo os dados da campanha:<br>
                            <br>
                            Campanha: {followUp.IdCampanha} - {HttpUtility.HtmlEncode(followUp.Titulo)}<br>
                            Anunciante: {HttpUtility.HtmlEncode(followUp.Anunciante)}<br>
                            Produto: {HttpUtility.HtmlEncode(followUp.Marca)}<br>
                            Agência: {HttpUtility.HtmlEncode(followUp.Agencia)}<br>
                            Veículo: {HttpUtility.HtmlEncode(followUp.Veiculo)}<br>
                            Veículo do PI: {HttpUtility.HtmlEncode(followUp.VeiculoPI)}<br>
                            Usuário: {HttpUtility.HtmlEncode(followUp.Usuario)}<br>
                            E-mail do Usuário: {HttpUtility.HtmlEncode(followUp.EmailUsuario)}<br>
                            <br>";
                }
                // The result of Send is not checked, so the true returned below reflects only the
                // service call.
                EmailManager.Send(aprova.Item1, cc, assunto, msg, true);
                return true;
            }
            // Reached when the service returned null; the caller gets false and no e-mail goes
            // out.
            return false;
        }

        /// <summary>
        /// Método FollowUpRejeitar em que rejeita a campanha.
        /// </summary>
        /// <param name="idCampanha">Id campanha.</param>
        /// <param name="followUp">Objeto FollowUp.</param>
        [DeflateCompression]
        [HttpPost]
        [Route("ooh/FollowUpPainel/Rejeitar/{idCampanha}")]
        public async Task<bool> FollowUpRejeitar([FromUri]int idCampanha, [FromBody]FollowUp followUp)
        {
            string cc = "auditoria_ooh@portal.example";
            // tipo names the side the review was addressed to: "veículo" when the incoming status
            // equals the Veiculo member's numeric value (read through GetHashCode), and
            // "contratante" otherwise. It is computed from the request before the service runs.
            string tipo = followUp.IdStatusCampanha == StatusCampanhaOOHEnum.Veiculo.GetHashCode() ? "veículo" : "contratante";
            // The service receives the route idCampanha and returns the recipient address, or
            // null. The subject and body below use followUp.IdCampanha from the body instead.
            var email = await _followUpPainelServices.FollowUpRejeitar(idCampanha, followUp);
            if (email != null)
            {
                string assunto = $"[SOLICITADO REVISÃO] QUAVOMEX DOOH/OOH - Campanha follow-up - {followUp.IdCampanha}";
                // The body names the requester and the reason taken from Observacao, followed by
                // the campaign data; all request text is HTML-encoded. tipo is inserted raw
                // because it can only be one of the two literals above.
                string msg = $@"<b>{HttpUtility.HtmlEncode(followUp.Usuario)} ({HttpUtility.HtmlEncode(followUp.EmailUsuario)})</b> solicitou uma revisão do relatório enviado para análise do {tipo}, favor verificar em nosso sistema de auditoria de OOH.
                            <br>
                            Segue abaixo o motivo e os dados da campanha:<br>
                            <span style='color:blue'><b>Motivo: {HttpUtility.HtmlEncode(followUp.Observacao)}</b></span><br>
                            <br>
                            Campanha: {followUp.IdCampanha} - {HttpUtility.HtmlEncode(followUp.Titulo)}<br>
                            Anunciante: {HttpUtility.HtmlEncode(followUp.Anunciante)}<br>
                            Produto: {HttpUtility.HtmlEncode(followUp.Marca)}<br>
                            Agência: {HttpUtility.HtmlEncode(followUp.Agencia)}<br>
                            Veículo: {HttpUtility.HtmlEncode(followUp.Veiculo)}<br>
                            Veículo do PI: {HttpUtility.HtmlEncode(followUp.VeiculoPI)}<br>
                            Usuário: {HttpUtility.HtmlEncode(followUp.Usuario)}<br>
                            E-mail do Usuário: {HttpUtility.HtmlEncode(followUp.EmailUsuario)}<br>
                            <br>";
                // Sent only after the service returned a recipient. The copy goes to the same
                // fixed address used for approvals.
                EmailManager.Send(email, cc, assunto, msg, true);
                return true;
            }
            // A null from the service ends the request with false and no e-mail.
            return false;
        }
        #endregion [ Post ]
    }
}
