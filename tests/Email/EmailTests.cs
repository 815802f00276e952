/*
 * Posts the contact form and the newsletter sign-up, then finds each sent message with Mail.Find
 * by a text unique to it and checks its subject, recipient and body fields.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Email
{
    public class EmailTests
    {
        [Fact]
        public void TheContactFormIsMailedWithItsFields()
        {
            // The motivo field becomes the end of the mail subject, and mensagem is the text used
            // to find the message.
            var answer = Api.Json(Api.Send(HttpMethod.Post, "Email/FaleConoscoQUAVOMEX",
                "{\"motivo\":\"Auditoria 908\",\"empresa\":\"Editora 908\",\"nome\":\"Ana\",\"email\":\"ana@908.test\",\"telefone\":\"1199\",\"mensagem\":\"Quero auditar 908\"}"));

            // resultado true is the endpoint's answer that the mail went out.
            Assert.True((bool)answer["resultado"]);
            var message = Mail.Find("Quero auditar 908");
            Assert.Equal("[Fale Conosco] - Auditoria 908", message.Subject);
            Assert.Contains("atendimento@mail.example", message.To.Mailboxes.Select(m => m.Address));
            foreach (var field in new[] { "Empresa: Editora 908", "Nome: Ana", "Email: ana@908.test", "Telefone: 1199" })
                Assert.Contains(field, message.TextBody);
        }

        [Fact]
        public void TheNewsletterSignUpIsMailed()
        {
            var answer = Api.Json(Api.Send(HttpMethod.Post, "Blog/Newsletter", "{\"nome\":\"Bia 908\",\"email\":\"bia@908.test\"}"));

            Assert.True((bool)answer["resultado"]);
            // The sign-up mail names the person and address in one sentence, which is how this
            // message is told apart from others.
            var message = Mail.Find("Nome: Bia 908 e Email: bia@908.test");
            Assert.Equal("[Blog - Newsletter] - Cadastro de contato", message.Subject);
        }
    }
}
