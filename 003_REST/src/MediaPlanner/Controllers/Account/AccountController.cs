/*
 * Exposes account operations over HTTP by forwarding each route to one AccountServices instance
 * made in the constructor. Most actions await the service and return its result unchanged.
 * CreateUser and Info instead wrap the result in an ApiResult with status OK or BadRequest. Both
 * the forgot-password route and a successful account creation go through SendEmailWithToken. That
 * helper asks the service for a token, builds a reset link whose host depends on the request's
 * authority, and emails it, reporting any failure inside a Retorno instead of throwing.
 */
using System;
using System.Linq;
using Quavomex = REST.Cysatix;
using Entities._Shared;
using Services.Account;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.Http.Cors;
using System.Security.Claims;
using Entities.DomainServices;
using Entities.Email;
using System.Net;
using REST.MediaPlanner.ViewModels;
using System.Web;

namespace REST.MediaPlanner.Controllers.Account
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class AccountController : ApiController
    {
        /// <summary>
        /// Web API builds a new controller for each request by default, so this service instance
        /// lives only as long as one request.
        /// </summary>
        readonly AccountServices _accountService;
        public AccountController()
        {
            _accountService = new AccountServices();
        }

        /// <summary>
        /// The key comes from the URL and the credentials from the body; the service's bool is
        /// returned as is.
        /// </summary>
        [HttpPost]
        [Route("account/{key}")]
        public async Task<bool> Post([FromUri] string key, [FromBody] LoginDS login)
        {
            return await _accountService.ResetPassword(key, login);
        }

        [HttpPost]
        [Route("account/changepassword")]
        public async Task<Dictionary<string, string>> ChangePassword([FromBody] LoginDS login)
        {
            return await _accountService.ChangePassword(login);
        }

        /// <summary>
        /// With no verb attribute, Web API's naming convention makes this action answer POST
        /// because its name starts with Post. Its route separates it from the other Post overload.
        /// </summary>
        [Route("account/login")]
        public async Task<Entities._Shared.User> Post([FromBody] Entities._Shared.Login login)
        {
            return await _accountService.Login(login);
        }

        [HttpGet]
        [Route("account/find/{email}")]
        public async Task<Entities._Shared.User> FetchUser([FromUri] string email)
        {
            return await _accountService.FetchUser(email);
        }

        [HttpGet]
        [Route("account/users/{idCompany}/{idProfile}")]
        public async Task<IEnumerable<Entities._Shared.User>> FetchUsers([FromUri] int idCompany, [FromUri] int idProfile)
        {
            return await _accountService.FetchUsers(idCompany, idProfile);
        }

        [HttpGet]
        [Route("account/users/responsavelMenu/{idUser}/{idProfile}/{include}")]
        public async Task<bool> ResponsavelMenu([FromUri] int idUser, [FromUri] int idProfile, [FromUri] bool include)
        {
            return await _accountService.ResponsavelMenu(idUser, idProfile, include);
        }

        [HttpPost]
        [Route("account/forgot")]
        public async Task<Retorno> ForgotPassword([FromBody] Login user)
        {
            // The same token-and-email path that account creation uses, with a different subject
            // line.
            return await SendEmailWithToken(user.email, "Esqueci minha senha");
        }

        [HttpPost]
        [Route("account/create")]
        public async Task<ApiResult<string>> CreateUser([FromBody] Entities._Shared.User user)
        {
            string result = await _accountService.Create(user);

            // The match is on the exact message text. Any other string, including a reworded
            // success message, yields BadRequest.
            switch (result)
            {
                case "Usuário criado com sucesso":
                    // The Retorno from sending the email is discarded, so the response is OK even
                    // when the email could not be sent.
                    await SendEmailWithToken(user.Email, "Bem vindo ao Portal Exemplo");

                    return Quavomex.Infrastructure.ApiResultFactory<string>.Builder(HttpStatusCode.OK, result);
                default:
                    return Quavomex.Infrastructure.ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, result);
            }
        }

        [HttpPost]
        [Route("account/edit")]
        public async Task<bool> EditUser([FromBody] Login user)
        {
            return await _accountService.Edit(user);
        }

        [HttpPost]
        [Route("account/delete/{id}")]
        public async Task<bool> DeleteUser([FromUri] int id)
        {
            return await _accountService.Delete(id);
        }

        /// <summary>
        /// Gets a token for the address and emails a reset link built from it. The outcome is a
        /// Retorno whose resultado is false on any failure, with the reason in mensagem.
        /// </summary>
        private async Task<Retorno> SendEmailWithToken(string email, string subject)
        {
            Retorno result = new Retorno();

            try
            {
                var token = await _accountService.ForgotPassword(email);

                // An empty or whitespace token is taken to mean the address is not registered, so
                // no email is attempted.
                if (string.IsNullOrWhiteSpace(token))
                {
                    result.resultado = false;
                    result.mensagem = "Não foi encontrado o e-mail na base de dados.";

                    return result;
                }

                string link = string.Format("https://portal.example/#/account/reset/{0}", token);

                // Authority is host plus any port. The staging check runs first, so a host
                // containing both substrings gets the staging link.
                if (HttpContext.Current.Request.Url.Authority.Contains("homologacao"))
                {
                    link = string.Format("https://new.portal.example/#/account/reset/{0}", token);
                }
                else if (HttpContext.Current.Request.Url.Authority.Contains("local"))
                {
                    link = string.Format("https://local.portal.example/#/account/reset/{0}", token);
                }

                // The body puts a platform newline after the greeting and another before the link.
                // The email result becomes this method's result.
                result = Quavomex.Infrastructure.EmailManager.Send(email, null, subject, string.Format("Olá,{0}Para criar uma nova senha, clique no link a seguir:{1}{2}", Environment.NewLine, Environment.NewLine, link), false);

                return result;
            }
            catch (Exception ex)
            {
                result.resultado = false;
                result.mensagem = ex.Message;

                return result;
            }
        }

        [HttpPost]
        [Route("account/info")]
        public async Task<ApiResult<Entities._Shared.User>> Info([FromBody] Entities._Shared.User user)
        {
            var result = await _accountService.FetchInfo(user);

            // The type pattern matches any non-null User. A null from the service falls to default
            // and produces BadRequest with a null payload.
            switch (result)
            {
                case Entities._Shared.User _:
                    return Quavomex.Infrastructure.ApiResultFactory<Entities._Shared.User>.Builder(HttpStatusCode.OK, result);
                default:
                    return Quavomex.Infrastructure.ApiResultFactory<Entities._Shared.User>.Builder(HttpStatusCode.BadRequest, result);
            }
        }

        /// <summary>
        /// This action is synchronous and returns whatever string the service produces.
        /// </summary>
        [HttpGet]
        [Route("account/token")]
        public string GetToken()
        {
            return _accountService.GetToken();
        }
    }
}
