using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Ooh
{
    public class DashboardOohTests
    {
        // Campaign 91901 (vehicle and company 91901, advertiser 91901), March 2019: circuit 91901 has point P1 with
        // screens A and B planned 100 plays a day on the 4th and 5th, circuit 91902 has P2/A planned on the 4th only.
        private static void InsertRows()
        {
            Db.Sql("OOH", @"DELETE FROM [mooh].[dbo].[Campanha] WHERE [IdCampanha] IN (91901, 91902);
                DELETE FROM [mooh].[dbo].[Veiculo] WHERE [IdVeiculo] = 91901; DELETE FROM [mooh].[dbo].[Company] WHERE [idCompany] = 91901;
                DELETE FROM [mooh].[dbo].[StatusCampanha] WHERE [IdStatusCampanha] = 91901; DELETE FROM [mooh].[dbo].[Circuito] WHERE [IdCircuito] IN (91901, 91902);
                DELETE FROM [mooh].[dbo].[CampanhaCircuito] WHERE [IdCampanha] = 91901; DELETE FROM [mooh].[dbo].[CampanhaOp] WHERE [IdCampanha] = 91901;
                DELETE FROM [mooh].[dbo].[CampanhaDashboardPrevisto] WHERE [IdCampanha] = 91901;
                DELETE FROM [mooh].[dbo].[CampanhaDashboardRealizado] WHERE [IdCampanha] = 91901;
                DELETE FROM [mooh].[dbo].[CampanhaDashboardInvalidado] WHERE [IdCampanha] = 91901;
                INSERT INTO [mooh].[dbo].[StatusCampanha] ([IdStatusCampanha], [Descricao]) VALUES (91901, 'Status 919');
                INSERT INTO [mooh].[dbo].[Company] ([idCompany], [codFiliado]) VALUES (91901, 91901);
                INSERT INTO [mooh].[dbo].[Veiculo] ([IdVeiculo], [Descricao], [Email], [IdCompany]) VALUES (91901, 'Veiculo 919', 'v919@example.test', 91901);
                INSERT INTO [mooh].[dbo].[Campanha] ([IdCampanha], [IdStatusCampanha], [IdVeiculo], [NumeroPI], [Titulo], [DataInicio], [DataFim], [IdAnunciante], [Anunciante], [CodigoFiliado])
                VALUES (91901, 91901, 91901, 'PI919', 'Campanha 919', '2019-03-01', '2019-03-31', 91901, 'Anunciante 919', 91999);
                INSERT INTO [mooh].[dbo].[Circuito] ([IdCircuito], [Descricao], [Digital]) VALUES (91901, 'Circuito A 919', 1), (91902, 'Circuito B 919', 1);
                INSERT INTO [mooh].[dbo].[CampanhaCircuito] ([IdCampanha], [IdCircuito]) VALUES (91901, 91901), (91901, 91902);
                INSERT INTO [mooh].[dbo].[CampanhaOp] ([IdCampanha], [CodigoOp], [Tempo]) VALUES (91901, 'OP2', 10), (91901, 'OP1', 20);
                INSERT INTO [mooh].[dbo].[CampanhaDashboardPrevisto] ([IdCampanha], [IdCampanhaPontoOoh], [IdCircuito], [IdPontoOoh], [Data], [DiaDaSemana],
                    [CodigoPontoOohFiliado], [CodigoPlayerPontoOoh], [Ponto], [IdAdminAreaLevel1], [AdminAreaLevel1ShortName], [IdAdminAreaLevel2], [AdminAreaLevel2LongName], [QtdDias], [Previsto])
                VALUES (91901, 1, 91901, 91901, '2019-03-04', 'Seg', 'P1', 'A', 'Ponto 1', 'SP', 'SP', '3550308', 'São Paulo', 2, 100),
                       (91901, 1, 91901, 91901, '2019-03-04', 'Seg', 'P1', 'B', 'Ponto 1', 'SP', 'SP', '3550308', 'São Paulo', 2, 100),
                       (91901, 1, 91901, 91901, '2019-03-05', 'Ter', 'P1', 'A', 'Ponto 1', 'SP', 'SP', '3550308', 'São Paulo', 2, 100),
                       (91901, 1, 91901, 91901, '2019-03-05', 'Ter', 'P1', 'B', 'Ponto 1', 'SP', 'SP', '3550308', 'São Paulo', 2, 100),
                       (91901, 2, 91902, 91902, '2019-03-04', 'Seg', 'P2', 'A', 'Ponto 2', 'RJ', 'RJ', '3304557', 'Rio', 1, 100);
                INSERT INTO [mooh].[dbo].[CampanhaDashboardRealizado] ([IdCampanha], [IdCampanhaPontoOoh], [IdCircuito], [Data], [Hora], [CodigoPontoOohFiliado], [CodigoPlayerPontoOoh], [Realizado])
                VALUES (91901, 1, 91901, '2019-03-04', '10:00', 'P1', 'A', 60), (91901, 1, 91901, '2019-03-04', '11:00', 'P1', 'A', 30),
                       (91901, 1, 91901, '2019-03-04', '10:00', 'P1', 'B', 50), (91901, 1, 91901, '2019-03-05', '10:00', 'P1', 'A', 100);
                INSERT INTO [mooh].[dbo].[CampanhaDashboardInvalidado] ([IdCampanha], [IdCampanhaPontoOoh], [IdCircuito], [Data], [Hora], [CodigoPontoOohFiliado], [CodigoPlayerPontoOoh], [Realizado], [IdStatusInvalidado], [QtdDiasAtrasado])
                VALUES (91901, 1, 91901, '2019-03-05', '10:00', 'P1', 'B', 20, 1, 0), (91901, 1, 91901, '2019-03-04', '11:00', 'P1', 'B', 10, 5, 4)");
            Db.Sql("QUAVOMEX", @"DELETE FROM [cysatix].[dbo].[AnuncianteResponsavel] WHERE [IdEmpresa] = 91999;
                INSERT INTO [cysatix].[dbo].[AnuncianteResponsavel] ([IdAnunciante], [IdEmpresa], [IdUsuario], [Veiculo]) VALUES (91901, 91999, 91901, 0)");
        }

        private static JToken Send(string url, string json = null)
        {
            var response = Api.Send(json == null ? HttpMethod.Get : HttpMethod.Post, url, json);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return Api.Json(response);
        }

        private static int[] Campanhas(string user) =>
            Send("ooh/dashboard/Campanhas", "{\"mes\": \"3\", \"ano\": \"2019\", \"user\": " + user + "}")
                .Select(c => (int)c["idCampanha"]).Where(id => id > 91900 && id < 92000).ToArray();

        [Fact]
        public void ListsTheMonthsCampaignsThatTheUserMaySee()
        {
            InsertRows();

            Assert.Equal(new[] { 91901 }, Campanhas("{\"idCompany\": 47}"));
            Assert.Equal(new[] { 91901 }, Campanhas("{\"idCompany\": 91999, \"idUsername\": 91901, \"idProfile\": 1}"));
            Assert.Empty(Campanhas("{\"idCompany\": 91999, \"idUsername\": 91902, \"idProfile\": 1}"));
            Assert.Empty(Campanhas("{\"idCompany\": 91901, \"idUsername\": 91902, \"idProfile\": 3, \"email\": \"x919@example.test\"}"));
            Assert.Equal(new[] { 91901 }, Campanhas("{\"idCompany\": 91901, \"idUsername\": 91902, \"idProfile\": 3, \"email\": \"v919@example.test\"}"));
        }

        [Fact]
        public void DetailsTheCampaignPerCircuit()
        {
            InsertRows();

            var info = Send("ooh/dashboard/Campanhas/Realizado/91901");

            Assert.Equal("Campanha 919|Veiculo 919|OP1|OP2|2|3|500|240|48", string.Join("|", info["titulo"], info["veiculo"], info["codigosOp"],
                info["totalPontos"], info["totalTelas"], info["totalPrevisto"], info["totalRealizado"], (double)info["totalPercentual"]));
            Assert.Equal(new[] { "Circuito A 919:1:2:400:240:60", "Circuito B 919:1:1:100:0:0" },
                info["circuitos"].Select(c => $"{c["descricao"]}:{c["pontos"]}:{c["telas"]}:{c["previsto"]}:{c["realizado"]}:{(double)c["percentual"]}"));
            Assert.Equal(30, (int)Send("ooh/dashboard/Campanhas/Invalidado/91901")["totalRealizado"]);
        }

        [Fact]
        public void BuildsTheDeliveredPlaysOfTheChosenCircuits()
        {
            InsertRows();

            var dados = Send("ooh/dashboard/Campanhas/Circuitos/Realizado/91901", "[91901]");

            Assert.Equal(new[] { "04/03/2019 (Seg):2:200:2:140:70", "05/03/2019 (Ter):2:200:1:100:50" },
                dados["exibicoesDias"].Select(d => $"{d["dia"]}:{d["telasPrevisto"]}:{d["previsto"]}:{d["telasRealizado"]}:{d["realizado"]}:{(double)d["percentual"]}"));
            var horas = dados["circuitoDayParts"];
            Assert.Equal(24, horas.Count());
            Assert.Equal("105:15:0:480", $"{horas[10]["realizado"]}:{horas[11]["realizado"]}:{horas[12]["realizado"]}:{horas[10]["maxPrevistoNoDia"]}");
            Assert.Equal(new[] { "05/03/2019 (Ter):P1:B:100" }, dados["pontosNaoReportados"].Select(p => $"{p["dia"]}:{p["codigo"]}:{p["player"]}:{p["previsto"]}"));
            Assert.Equal(JTokenType.Null, dados["indicadoresInvalidados"].Type);
        }

        [Fact]
        public void BuildsTheInvalidatedPlaysWithTheirCauses()
        {
            InsertRows();

            var dados = Send("ooh/dashboard/Campanhas/Circuitos/Invalidado/91901", "[91901]");
            var totais = dados["indicadoresInvalidados"];
            Assert.Equal("2:2:1:1:50:50:2", string.Join(":", totais["total"], totais["qtdDias"], totais["porDuplicidade"], totais["porAtraso"],
                (double)totais["porDuplicidadePercentual"], (double)totais["porAtrasoPercentual"], totais["mediaQtdDiasAtrasado"]));
            Assert.Equal(30, (int)dados["totalExibicoesDias"]["realizado"]);

            var atraso = Send("ooh/dashboard/Campanhas/Circuitos/Invalidado/91901/5", "[91901]");
            Assert.Equal(new[] { "04/03/2019 (Seg):P1:B:100:10" }, atraso["pontosReportados"].Select(p => $"{p["dia"]}:{p["codigo"]}:{p["player"]}:{p["previsto"]}:{p["realizado"]}"));
        }
    }
}
