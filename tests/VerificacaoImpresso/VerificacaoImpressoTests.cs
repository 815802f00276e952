/*
 * Checks the print-verification endpoints: the full edition list, the editions of posted members,
 * the latest edition, the member list, and mailing a report. The first test seeds three editions
 * whose member names end in " 921" and filters every answer by that suffix, so other rows in the
 * shared table leave the results unchanged. The second test posts a report and finds the sent mail
 * with Mail.Find by its body text.
 */
using System;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.VerificacaoImpresso
{
    public class VerificacaoImpressoTests
    {
        private const string Route = "verificacaoImpresso/";

        [Fact]
        public void ListsTheCheckedEditionsTheLatestAndTheMembers()
        {
            // Only the rows whose member ends in " 921" are removed, which is the same suffix the
            // assertions filter on.
            Db.Sql("VERIFICACAO", "DELETE FROM [verificacaoimpresso].[dbo].[VerificacaoImpresso] WHERE [Filiado] LIKE '% 921'");
            // The second row's far-future DataHora makes it newer than any real row, so the
            // latest-edition endpoint answers it.
            Db.Sql("VERIFICACAO", @"INSERT INTO [verificacaoimpresso].[dbo].[VerificacaoImpresso] ([DataHora], [Plataforma], [Filiado], [Publicacao], [AnoMes], [Pasta], [Caminho]) VALUES
                ('2091-05-01 10:00', 'Impresso', 'Filiado A 921', 'Jornal 921', '209105', 'jornal921', '/v/jornal921/01.pdf'),
                ('2999-01-02 08:30', 'Impresso', 'Filiado B 921', 'Revista 921', '299901', 'revista921', '/v/revista921/01.pdf'),
                ('2091-05-03 10:00', 'Impresso', 'Filiado A 921', 'Jornal 921', '209105', 'jornal921', '/v/jornal921/03.pdf')");

            Assert.Equal(3, Api.Json(Api.Send(HttpMethod.Get, Route)).Count(v => ((string)v["filiado"]).EndsWith(" 921")));
            // The body is a JSON array of member names. Both rows of that member come back, and
            // the other member's row does not.
            var doFiliado = Api.Json(Api.Send(HttpMethod.Post, Route, "[\"Filiado A 921\"]"));
            // The paths are ordered here so the check does not depend on the answer's order.
            Assert.Equal(new[] { "/v/jornal921/01.pdf", "/v/jornal921/03.pdf" }, doFiliado.Select(v => (string)v["caminho"]).OrderBy(c => c));

            var ultimo = Api.Json(Api.Send(HttpMethod.Get, Route + "periodo"));
            // The last inserted row is the older one, so the latest edition is picked by DataHora
            // and not by insertion order.
            Assert.Equal(new DateTime(2999, 1, 2, 8, 30, 0), (DateTime)ultimo["dataHora"]);
            Assert.Equal("Revista 921", (string)ultimo["publicacao"]);
            var filiados = Api.Json(Api.Send(HttpMethod.Get, Route + "filiados")).Select(f => (string)f).Where(f => f.EndsWith(" 921"));
            // Member A has two rows but appears once, so the member list holds distinct names,
            // here in ascending order.
            Assert.Equal(new[] { "Filiado A 921", "Filiado B 921" }, filiados);
        }

        [Fact]
        public void MailsTheReportToTheRecipientWithACopyToTheSender()
        {
            // para holds two addresses separated by a semicolon, and de holds the sender.
            var answer = Api.Json(Api.Send(HttpMethod.Post, Route + "sendEmail",
                "{\"para\":\"ana@921.test; caio@921.test\",\"de\":\"bia@921.test\",\"assunto\":\"Verificação 921\",\"corpo\":\"<p>Faltam edições 921</p>\"}"));

            Assert.True((bool)answer["resultado"]);
            var message = Mail.Find("Faltam edições 921");
            Assert.Equal("Verificação 921", message.Subject);
            // Each address in para becomes its own To mailbox.
            Assert.Equal(new[] { "ana@921.test", "caio@921.test" }, message.To.Mailboxes.Select(m => m.Address));
            // The posted sender gets a copy, while the From address stays the fixed portal one.
            Assert.Equal(new[] { "bia@921.test" }, message.Cc.Mailboxes.Select(m => m.Address));
            Assert.Equal("portal@backend.test", message.From.Mailboxes.Single().Address);
        }
    }
}
