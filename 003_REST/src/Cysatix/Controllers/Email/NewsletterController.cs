/*
 * Turns a posted newsletter sign-up into an email asking staff to register the contact. The nome
 * and email fields go into a fixed template, and the result of EmailManager.Send is returned to
 * the caller.
 */
using REST.Cysatix.Infrastructure;
using Entities.Email;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Email
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class NewsletterController : ApiController
    {
        public Entities.Email.Retorno Post([FromBody] Newsletter filtros)
        {
            string to = "contato.b@mail.example,contato.c@mail.example";
            string subject = "[Blog - Newsletter] - Cadastro de contato";
            // This verbatim string keeps its leading spaces and line breaks in the message body,
            // and {0} and {1} take nome and email in that order.
            string body = string.Format(
                          @"
                          Favor cadastar o contato abaixo em nossa Newsletter.
                          Nome: {0} e Email: {1}",
                        filtros.nome, filtros.email);
            return EmailManager.Send(to, null, subject, body, false);
        }
    }
}
