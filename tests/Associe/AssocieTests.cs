/*
 * Posts a membership request to Associe/Associe, reads it back by protocol and checks the mail
 * sent to its responsibles. Status 1 is seeded because the stored request is expected to show it
 * as 'Recebido'. Rows from earlier runs for the same company are deleted first, so the lookup by
 * company name finds a single row.
 */
using Dapper;
using Repository;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Associe
{
    public class AssocieTests
    {
        /// <summary>
        /// The third responsible reuses the first one's e-mail. All three names are stored, but the
        /// mail's To list carries each address only once.
        /// </summary>
        private const string Pedido = @"{""pedido"": {""idFiliacao"": 4, ""filiacao"": ""Jornal"", ""razaoSocial"": ""Editora915"", ""cnpj"": ""91500000000191"",
            ""cidade"": ""Rio915"", ""estado"": ""RJ"", ""estados"": ""RJ,SP""},
            ""responsaveis"": [{""nome"": ""Ana915"", ""email"": ""ana@915.test""}, {""nome"": ""Bia915"", ""email"": ""bia@915.test""}, {""nome"": ""Ana915 bis"", ""email"": ""ana@915.test""}],
            ""veiculos"": [{""titulo"": ""Folha915"", ""contribuicao"": ""Regional e Web Sites"", ""url"": ""folha915.test""}, {""titulo"": ""Gazeta915""}]}";

        [Fact]
        public void StoresTheRequestMailsTheResponsiblesAndReadsItBack()
        {
            Db.Sql("QUAVOMEX", "DELETE FROM [cysatix].[dbo].[AssocieStatus] WHERE [idAssocieStatus] = 1");
            Db.Sql("QUAVOMEX", "INSERT INTO [cysatix].[dbo].[AssocieStatus] ([idAssocieStatus], [associeStatus]) VALUES (1, 'Recebido')");
            // Child tables are cleared before Associe because their rows are found through the
            // Associe rows' protocolo. Clearing Associe first would leave them unmatched.
            foreach (var table in new[] { "associeResponsavel", "associeVeiculo", "Associe" })
                Db.Sql("QUAVOMEX", $"DELETE FROM [cysatix].[dbo].[{table}] WHERE [protocolo] IN (SELECT [protocolo] FROM [cysatix].[dbo].[Associe] WHERE [razaoSocial] = 'Editora915')");

            // A request that fails half-way (no responsibles) is rolled back and not mailed.
            Assert.DoesNotContain("OK", (string)Api.Json(Api.Send(HttpMethod.Post, "Associe/Associe", Pedido.Replace("\"responsaveis\"", "\"semResponsaveis\""))));
            Assert.Equal("OK", (string)Api.Json(Api.Send(HttpMethod.Post, "Associe/Associe", Pedido)));

            long protocolo;
            // The protocol is set by the server, so it is read back by company name. QuerySingle
            // throws if the failed post above had also left a row.
            using (var connection = BaseRepository.ConnectionSQL("QUAVOMEX"))
                protocolo = connection.QuerySingle<long>("SELECT [protocolo] FROM [cysatix].[dbo].[Associe] WHERE [razaoSocial] = 'Editora915'");

            var associe = Api.Json(Api.Send(HttpMethod.Get, "Associe/Associe/" + protocolo));
            Assert.Equal("Recebido", (string)associe["pedido"]["associeStatus"]);
            Assert.Equal("RJ,SP", (string)associe["pedido"]["estados"]);
            Assert.Equal(new[] { "Ana915", "Bia915", "Ana915 bis" }, associe["responsaveis"].Select(r => (string)r["nome"]));
            Assert.Equal(new[] { "Folha915", "Gazeta915" }, associe["veiculos"].Select(v => (string)v["titulo"]));
            // An unknown protocol answers with the JSON body null, not an error status.
            Assert.Equal("null", Api.Body(Api.Send(HttpMethod.Get, "Associe/Associe/915")));

            // The mail is found by the protocol number in its text. Besides the two distinct
            // responsibles it carries five copy addresses, of which only one is checked, and it
            // lists each vehicle title on an indented dash line.
            var mail = Mail.Find("protocolo é " + protocolo);
            Assert.Equal(new[] { "ana@915.test", "bia@915.test" }, mail.To.Mailboxes.Select(m => m.Address));
            Assert.Equal(5, mail.Cc.Count);
            Assert.Contains("contato.d@mail.example", mail.Cc.Mailboxes.Select(m => m.Address));
            Assert.Contains("  - Folha915", mail.TextBody);
            Assert.Contains("  - Gazeta915", mail.TextBody);
        }
    }
}
