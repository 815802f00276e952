/*
 * Tests billing: the month's campaign list with its count and sum, the per-affiliate list of
 * campaigns left to bill, its per-affiliate detail, and turning that detail into one invoice.
 * Affiliate names and CNPJs come from MySQL, filiado_impresso for the profile-3 affiliate and
 * filiado_consumo for the profile-1 one. Each test reseeds, and the invoice test reads back
 * through the same list and detail endpoints.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Ooh
{
    public class FaturamentoOohTests
    {
        // October 2091. Affiliate 91921 (vehicle side, profile 3): 91921 (status 4, 95.00) and 91922 (status 7, 190.00) to bill,
        // 91923 a courtesy, 91924 billed. Affiliate 91922 (profile 1): 91925 in status 7, which it does not bill, and 91926 (status 9, 9.50).
        private static void InsertRows()
        {
            // Invoice rows of these affiliates and campaigns are cleared as well, so an invoice
            // from an earlier run is gone.
            Db.Sql("OOH", @"DELETE FROM Campanha WHERE IdCampanha BETWEEN 91921 AND 91926; DELETE FROM Faturamento WHERE CodigoFiliado IN (91921, 91922);
                DELETE FROM FaturamentoCampanha WHERE IdCampanha BETWEEN 91921 AND 91926;
                DELETE FROM Veiculo WHERE IdVeiculo = 91921; DELETE FROM StatusCampanha WHERE IdStatusCampanha IN (4, 7, 9);
                INSERT INTO Veiculo (IdVeiculo, Descricao) VALUES (91921, 'Veiculo 9192'); INSERT INTO StatusCampanha VALUES (4, 'Status 4'), (7, 'Status 7'), (9, 'Status 9');
                INSERT INTO Campanha (IdCampanha, IdStatusCampanha, IdVeiculo, Titulo, DataInicio, DataFim, UltimaAtualizacao, ValorCampanha, TipoPerfil, CodigoFiliado, Cortesia, Faturado)
                VALUES (91921, 4, 91921, 'C1', '2091-10-01', '2091-10-31', '2091-09-30', 95, 3, 91921, 0, 0), (91922, 7, 91921, 'C2', '2091-10-02', '2091-10-31', '2091-09-30', 190, 3, 91921, 0, 0),
                       (91923, 4, 91921, 'C3', '2091-10-03', '2091-10-31', '2091-09-30', 50, 3, 91921, 1, 0), (91924, 4, 91921, 'C4', '2091-10-04', '2091-10-31', '2091-09-30', 10, 3, 91921, 0, 1),
                       (91925, 7, 91921, 'C5', '2091-10-05', '2091-10-31', '2091-09-30', 95, 1, 91922, 0, 0), (91926, 9, 91921, 'C6', '2091-10-06', '2091-10-31', '2091-09-30', 9.5, 1, 91922, 0, 0)");
            Db.MySql(@"DELETE FROM filiado_impresso WHERE codFiliado = 91921; DELETE FROM filiado_consumo WHERE codFiliado = 91922;
                INSERT INTO filiado_impresso (codFiliado, nomeFiliado, cnpj) VALUES (91921, 'Veiculo Filiado 919', '919-1');
                INSERT INTO filiado_consumo (codFiliado, nomeFiliado, cnpj) VALUES (91922, 'Consumo Filiado 919', '919-2')");
        }

        private static JToken Post(string url, string json)
        {
            var response = Api.Send(HttpMethod.Post, "ooh/" + url, json);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return Api.Json(response);
        }

        /// <summary>
        /// Asks for the current month, yet the tests expect the 2091 campaigns in its list.
        /// </summary>
        private static JToken Notas() => Post("faturamento/notas", $"{{\"mes\": {DateTime.Today.Month}, \"ano\": {DateTime.Today.Year}}}");

        /// <summary>
        /// Keeps the rows whose key lies from from to to, joins the chosen fields with colons and
        /// sorts, so the API's order does not matter.
        /// </summary>
        private static string[] Rows(JToken list, int from, int to, string key, params string[] keys) =>
            list.Where(r => (int)r[key] >= from && (int)r[key] <= to).Select(r => string.Join(":", keys.Select(k => (string)r[k]))).OrderBy(r => r).ToArray();

        /// <summary>
        /// An id of 0 asks for affiliate 91921's campaigns not yet invoiced rather than those of a
        /// saved invoice.
        /// </summary>
        private const string Detalhe91921 = "{\"id\": 0, \"idFiliado\": 91921, \"idProfile\": 3, \"isVeiculo\": true}";

        [Fact]
        public void ListsTheMonthsCampaignsButCourtesies()
        {
            InsertRows();

            var faturamento = Post("faturamento/", "{\"mes\": 10, \"ano\": 2091}");

            // Only the courtesy 91923 is left out; the billed 91924 stays, as do campaigns of
            // every seeded status.
            Assert.Equal(new[] { "91921", "91922", "91924", "91925", "91926" }, Rows(faturamento["item1"], 91921, 91926, "idCampanha", "idCampanha"));
            Assert.Equal(faturamento["item1"].Count(), (int)faturamento["item2"]["qtdCampanhas"]);
            Assert.Equal(faturamento["item1"].Sum(c => (decimal)c["valorCampanha"]), (decimal)faturamento["item2"]["valorTotal"]);
        }

        [Fact]
        public void GroupsWhatIsLeftToBillPerAffiliateWithItsNameAndDetailsIt()
        {
            InsertRows();

            var notas = Notas();
            // Affiliate 91921 keeps C1 and C2 while courtesy C3 and billed C4 drop out; 91922
            // keeps only C6. Stored values 95, 190 and 9.50 come back as 100, 200 and 10, giving
            // 300 and 10. An id of 0 means no invoice yet.
            Assert.Equal(new[] { "0:91921:3:2:300:Veiculo Filiado 919:919-1", "0:91922:1:1:10:Consumo Filiado 919:919-2" },
                Rows(notas["item1"], 91921, 91922, "codigoFiliado", "id", "codigoFiliado", "tipoPerfil", "qtdCampanhas", "valorCampanha", "contratante", "cnpj"));
            Assert.Equal(notas["item1"].Sum(n => (int)n["qtdCampanhas"]), (int)notas["item2"]["qtdCampanhas"]);

            // The detail lists each campaign with the same reported values, 100 and 200.
            Assert.Equal(new[] { "91921:100", "91922:200" }, Rows(Post("faturamento/detalhe", Detalhe91921), 0, 99999, "idCampanha", "idCampanha", "valorCampanha"));
            // The profile-1 affiliate's detail holds only 91926, without the status-7 campaign
            // 91925.
            var consumo = Post("faturamento/detalhe", "{\"id\": 0, \"idFiliado\": 91922, \"idProfile\": 1, \"isVeiculo\": false}");
            Assert.Equal(new[] { "91926" }, Rows(consumo, 0, 99999, "idCampanha", "idCampanha"));
        }

        [Fact]
        public void BillsTheCampaignsOfOneAffiliateAsOneInvoice()
        {
            InsertRows();
            var campanhas = Post("faturamento/detalhe", Detalhe91921);
            var faturamento = "{\"codigoFiliado\": 91921, \"contratante\": \"Veiculo Filiado 919\", \"cnpj\": \"919-1\", \"tipoPerfil\": 3, \"perfil\": \"Veiculo\"}";

            // The body carries the invoice header and the detail rows just read; the reply is the
            // new invoice id.
            var id = (int)Post("faturar/", "{\"faturamento\": " + faturamento + ", \"campanhas\": " + campanhas + "}");

            Assert.True(id > 0);
            // Once billed, the affiliate's row carries the invoice id, faturado True and the same
            // two campaigns worth 300.
            Assert.Equal(new[] { $"{id}:2:300:True" }, Rows(Notas()["item1"], 91921, 91921, "codigoFiliado", "id", "qtdCampanhas", "valorCampanha", "faturado"));
            // Asking the detail by id alone returns the invoice's campaigns with title and vehicle
            // description.
            Assert.Equal(new[] { "91921:C1:Veiculo 9192:100", "91922:C2:Veiculo 9192:200" },
                Rows(Post("faturamento/detalhe", "{\"id\": " + id + "}"), 0, 99999, "idCampanha", "idCampanha", "titulo", "veiculo", "valorCampanha"));
        }

        [Fact]
        public void LeavesNoInvoiceWhenNoCampaignIsBilled()
        {
            InsertRows();

            // With an empty campaign list the reply is 0 and the affiliate's row keeps id 0.
            Assert.Equal(0, (int)Post("faturar/", "{\"faturamento\": {\"codigoFiliado\": 91922, \"tipoPerfil\": 1}, \"campanhas\": []}"));
            Assert.Equal(new[] { "0" }, Rows(Notas()["item1"], 91922, 91922, "codigoFiliado", "id"));
        }
    }
}
