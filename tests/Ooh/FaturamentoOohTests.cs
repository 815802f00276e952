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
            Db.Sql("OOH", @"DELETE FROM [mooh].[dbo].[Campanha] WHERE [IdCampanha] BETWEEN 91921 AND 91926;
                DELETE FROM [mooh].[dbo].[Faturamento] WHERE [CodigoFiliado] IN (91921, 91922);
                DELETE FROM [mooh].[dbo].[FaturamentoCampanha] WHERE [IdCampanha] BETWEEN 91921 AND 91926;
                DELETE FROM [mooh].[dbo].[Veiculo] WHERE [IdVeiculo] = 91921; DELETE FROM [mooh].[dbo].[StatusCampanha] WHERE [IdStatusCampanha] IN (4, 7, 9);
                INSERT INTO [mooh].[dbo].[Veiculo] ([IdVeiculo], [Descricao]) VALUES (91921, 'Veiculo 9192');
                INSERT INTO [mooh].[dbo].[StatusCampanha] ([IdStatusCampanha], [Descricao]) VALUES (4, 'Status 4'), (7, 'Status 7'), (9, 'Status 9');
                INSERT INTO [mooh].[dbo].[Campanha] ([IdCampanha], [IdStatusCampanha], [IdVeiculo], [Titulo], [DataInicio], [DataFim], [UltimaAtualizacao], [ValorCampanha], [TipoPerfil], [CodigoFiliado], [Cortesia], [Faturado])
                VALUES (91921, 4, 91921, 'C1', '2091-10-01', '2091-10-31', '2091-09-30', 95, 3, 91921, 0, 0), (91922, 7, 91921, 'C2', '2091-10-02', '2091-10-31', '2091-09-30', 190, 3, 91921, 0, 0),
                       (91923, 4, 91921, 'C3', '2091-10-03', '2091-10-31', '2091-09-30', 50, 3, 91921, 1, 0), (91924, 4, 91921, 'C4', '2091-10-04', '2091-10-31', '2091-09-30', 10, 3, 91921, 0, 1),
                       (91925, 7, 91921, 'C5', '2091-10-05', '2091-10-31', '2091-09-30', 95, 1, 91922, 0, 0), (91926, 9, 91921, 'C6', '2091-10-06', '2091-10-31', '2091-09-30', 9.5, 1, 91922, 0, 0)");
            Db.MySql(@"DELETE FROM filiado_impresso WHERE codFiliado = 91921; DELETE FROM filiado_consumo WHERE codFiliado = 91922;
                INSERT INTO filiado_impresso (codFiliado, nomeFiliado, cnpj) VALUES (91921, 'Veiculo Filiado 919', '919-1');
                INSERT INTO filiado_consumo (codFiliado, nomeFiliado, cnpj) VALUES (91922, 'Consumo Filiado 919', '919-2')");
        }

        private static JToken Post(string url, string json)
        {
            var response = Api.Send(HttpMethod.Post, url, json);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return Api.Json(response);
        }

        private static JToken Notas(DateTime mes) => Post("ooh/faturamento/notas", $"{{\"mes\": {mes.Month}, \"ano\": {mes.Year}}}");

        private static JToken[] Mine(JToken list, string key, int from, int to) => list.Where(r => (int)r[key] >= from && (int)r[key] <= to).ToArray();

        [Fact]
        public void ListsTheMonthsCampaignsButCourtesies()
        {
            InsertRows();

            var faturamento = Post("ooh/faturamento/", "{\"mes\": 10, \"ano\": 2091}");

            Assert.Equal(new[] { 91921, 91922, 91924, 91925, 91926 }, Mine(faturamento["item1"], "idCampanha", 91921, 91926).Select(c => (int)c["idCampanha"]).OrderBy(i => i));
            Assert.Equal(faturamento["item1"].Count(), (int)faturamento["item2"]["qtdCampanhas"]);
            Assert.Equal(faturamento["item1"].Sum(c => (decimal)c["valorCampanha"]), (decimal)faturamento["item2"]["valorTotal"]);
        }

        [Fact]
        public void GroupsWhatIsLeftToBillPerAffiliateWithItsNameAndDetailsIt()
        {
            InsertRows();

            var notas = Notas(DateTime.Today);
            Assert.Equal(new[] { "0:91921:3:2:300.00:Veiculo Filiado 919:919-1", "0:91922:1:1:10.00:Consumo Filiado 919:919-2" },
                Mine(notas["item1"], "codigoFiliado", 91921, 91922).Select(n => $"{n["id"]}:{n["codigoFiliado"]}:{n["tipoPerfil"]}:{n["qtdCampanhas"]}:{(decimal)n["valorCampanha"]:0.00}:{n["contratante"]}:{n["cnpj"]}").OrderBy(n => n));
            Assert.Equal(notas["item1"].Sum(n => (int)n["qtdCampanhas"]), (int)notas["item2"]["qtdCampanhas"]);

            var detalhe = Post("ooh/faturamento/detalhe", "{\"id\": 0, \"idFiliado\": 91921, \"idProfile\": 3, \"isVeiculo\": true}");
            Assert.Equal(new[] { "91921:100.00", "91922:200.00" }, detalhe.Select(c => $"{c["idCampanha"]}:{(decimal)c["valorCampanha"]:0.00}"));
            var consumo = Post("ooh/faturamento/detalhe", "{\"id\": 0, \"idFiliado\": 91922, \"idProfile\": 1, \"isVeiculo\": false}");
            Assert.Equal(new[] { 91926 }, consumo.Select(c => (int)c["idCampanha"]));
        }

        [Fact]
        public void BillsTheCampaignsOfOneAffiliateAsOneInvoice()
        {
            InsertRows();
            var campanhas = Post("ooh/faturamento/detalhe", "{\"id\": 0, \"idFiliado\": 91921, \"idProfile\": 3, \"isVeiculo\": true}");
            var faturamento = "{\"codigoFiliado\": 91921, \"contratante\": \"Veiculo Filiado 919\", \"cnpj\": \"919-1\", \"tipoPerfil\": 3, \"perfil\": \"Veiculo\"}";

            var id = (int)Post("ooh/faturar/", "{\"faturamento\": " + faturamento + ", \"campanhas\": " + campanhas.ToString() + "}");

            Assert.True(id > 0);
            var notas = Mine(Notas(DateTime.Today)["item1"], "codigoFiliado", 91921, 91921);
            Assert.Equal(new[] { $"{id}:2:300.00:True" }, notas.Select(n => $"{n["id"]}:{n["qtdCampanhas"]}:{(decimal)n["valorCampanha"]:0.00}:{n["faturado"]}"));
            var detalhe = Post("ooh/faturamento/detalhe", "{\"id\": " + id + "}");
            Assert.Equal(new[] { "91921:C1:Veiculo 9192:100.00", "91922:C2:Veiculo 9192:200.00" }, detalhe.Select(c => $"{c["idCampanha"]}:{c["titulo"]}:{c["veiculo"]}:{(decimal)c["valorCampanha"]:0.00}"));
        }

        [Fact]
        public void LeavesNoInvoiceWhenNoCampaignIsBilled()
        {
            InsertRows();

            var id = (int)Post("ooh/faturar/", "{\"faturamento\": {\"codigoFiliado\": 91922, \"tipoPerfil\": 1}, \"campanhas\": []}");

            Assert.Equal(0, id);
            Assert.Equal(new[] { 0 }, Mine(Notas(DateTime.Today)["item1"], "codigoFiliado", 91922, 91922).Select(n => (int)n["id"]));
        }
    }
}
