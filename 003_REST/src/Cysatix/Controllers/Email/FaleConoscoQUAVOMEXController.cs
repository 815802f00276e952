/*
 * Turns a posted contact form into an email to a fixed list of staff recipients. The subject
 * carries the form's motivo, and the body places empresa, nome, email, telefone and mensagem into
 * a fixed template. The Retorno that EmailManager.Send produces goes straight back to the caller.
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
    public class FaleConoscoQUAVOMEXController : ApiController
    {
        public Entities.Email.Retorno Post([FromBody] FaleConoscoQUAVOMEX filtros)
        {
            string to = "atendimento@mail.example,contato.a@mail.example,contato.b@mail.example";
            // If filtros itself is null, reading motivo throws. A null field, by contrast, becomes
            // empty text in string.Format.
            string subject = string.Format("[Fale Conosco] - {0}", filtros.motivo);
            // The verbatim string keeps its line breaks and leading spaces, so the indentation
            // shown here also appears in the sent message. Placeholders {0} to {4} follow the
            // argument order below.
            string body
                = string.Format(
                   @"
                        Caro funcionario,

                        Por favor, providencie a resposta com a máxima brevidade possível.
                        
                        Abaixo segue as informações do contato e sua mensagem:

                        Empresa: {0}

                        -------------------------------------------------------------------

                        Nome: {1}
                        Email: {2}
                        Telefone: {3}
                        
                        -------------------------------------------------------------------

                        Mensagem: {4}",
                     filtros.empresa,
                     filtros.nome,
                     filtros.email,
                     filtros.telefone,
                     filtros.mensagem);
            // No copy list is passed, so only the fixed recipients above receive the message.
            return EmailManager.Send(to, null, subject, body, false);
        }
    }
}
