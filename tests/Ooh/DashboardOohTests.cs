/*
 * Tests the OOH dashboard endpoints against one seeded campaign: the month's campaign list
 * filtered by the caller's company, profile, user and e-mail, the per-circuit totals of planned
 * and delivered plays, and the per-day, per-hour and per-cause breakdowns of delivered and
 * invalidated plays for chosen circuits. Each test reseeds the rows first, so no test depends on
 * another having run.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Ooh
{
    public class DashboardOohTests
    {
        // Campaign 91901 (vehicle and company 91901, advertiser 91901, affiliate 91999), March 2019: circuit 91901 has point P1
        // with screens A and B planned 100 plays a day on the 4th and 5th, circuit 91902 has P2/A planned on the 4th only.
        private static void InsertRows()
        {
            // Every row is deleted before it is inserted, so the seed can rerun. The two
            // invalidated rows are both on P1/B: 20 plays on the 5th and 10 on the 4th.
            Db.Sql("OOH", @"DELETE FROM Campanha WHERE IdCampanha = 91901; DELETE FROM Veiculo WHERE IdVeiculo = 91901; DELETE FROM Company WHERE idCompany = 91901;
                DELETE FROM StatusCampanha WHERE IdStatusCampanha = 91901; DELETE FROM Circuito WHERE IdCircuito IN (91901, 91902);
                DELETE FROM CampanhaCircuito WHERE IdCampanha = 91901; DELETE FROM CampanhaOp WHERE IdCampanha = 91901;
                DELETE FROM CampanhaDashboardPrevisto WHERE IdCampanha = 91901; DELETE FROM CampanhaDashboardRealizado WHERE IdCampanha = 91901;
                DELETE FROM CampanhaDashboardInvalidado WHERE IdCampanha = 91901;
                INSERT INTO StatusCampanha VALUES (91901, 'Status 919'); INSERT INTO Company VALUES (91901, 91901);
                INSERT INTO Veiculo (IdVeiculo, Descricao, Email, IdCompany) VALUES (91901, 'Veiculo 919', 'v919@example.test', 91901);
                INSERT INTO Campanha (IdCampanha, IdStatusCampanha, IdVeiculo, Titulo, DataInicio, IdAnunciante, CodigoFiliado) VALUES (91901, 91901, 91901, 'Campanha 919', '2019-03-01', 91901, 91999);
                INSERT INTO Circuito VALUES (91901, 'Circuito A 919', 1), (91902, 'Circuito B 919', 1); INSERT INTO CampanhaCircuito VALUES (91901, 91901), (91901, 91902);
                INSERT INTO CampanhaOp (IdCampanha, CodigoOp, Tempo) VALUES (91901, 'OP2', 10), (91901, 'OP1', 20);
                INSERT INTO CampanhaDashboardPrevisto (IdCampanha, IdCampanhaPontoOoh, IdCircuito, IdPontoOoh, Data, DiaDaSemana, CodigoPontoOohFiliado,
                    CodigoPlayerPontoOoh, IdAdminAreaLevel1, AdminAreaLevel1ShortName, IdAdminAreaLevel2, AdminAreaLevel2LongName, QtdDias, Previsto)
                VALUES (91901, 1, 91901, 1, '2019-03-04', 'Seg', 'P1', 'A', 'SP', 'SP', '1', 'C1', 2, 100), (91901, 1, 91901, 1, '2019-03-04', 'Seg', 'P1', 'B', 'SP', 'SP', '1', 'C1', 2, 100),
                       (91901, 1, 91901, 1, '2019-03-05', 'Ter', 'P1', 'A', 'SP', 'SP', '1', 'C1', 2, 100), (91901, 1, 91901, 1, '2019-03-05', 'Ter', 'P1', 'B', 'SP', 'SP', '1', 'C1', 2, 100),
                       (91901, 2, 91902, 2, '2019-03-04', 'Seg', 'P2', 'A', 'RJ', 'RJ', '2', 'C2', 1, 100);
                INSERT INTO CampanhaDashboardRealizado VALUES (91901, 1, 91901, '2019-03-04', '10:00', 'P1', 'A', 60), (91901, 1, 91901, '2019-03-04', '11:00', 'P1', 'A', 30),
                       (91901, 1, 91901, '2019-03-04', '10:00', 'P1', 'B', 50), (91901, 1, 91901, '2019-03-05', '10:00', 'P1', 'A', 100);
                INSERT INTO CampanhaDashboardInvalidado VALUES (91901, 1, 91901, '2019-03-05', '10:00', 'P1', 'B', 20, 1, 0), (91901, 1, 91901, '2019-03-04', '11:00', 'P1', 'B', 10, 5, 4)");
            // Links advertiser 91901 and user 91901 to company 91999; this is what lets user 91901
            // of that company, and not user 91902, see the campaign.
            Db.Sql("QUAVOMEX", @"DELETE FROM AnuncianteResponsavel WHERE IdEmpresa = 91999;
                INSERT INTO AnuncianteResponsavel (IdAnunciante, IdEmpresa, IdUsuario, Veiculo) VALUES (91901, 91999, 91901, 0)");
        }

        /// <summary>
        /// GET when no body is given, POST otherwise; any status other than 200 fails before the
        /// body is parsed.
        /// </summary>
        private static JToken Send(string url, string json = null)
        {
            var response = Api.Send(json == null ? HttpMethod.Get : HttpMethod.Post, "ooh/dashboard/" + url, json);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return Api.Json(response);
        }

        /// <summary>
        /// Keeps only campaign 91901, so other March 2019 campaigns in the shared database do not
        /// change the result.
        /// </summary>
        private static int[] Campanhas(string user) => Send("Campanhas", "{\"mes\": \"3\", \"ano\": \"2019\", \"user\": {" + user + "}}")
            .Select(c => (int)c["idCampanha"]).Where(id => id == 91901).ToArray();

        /// <summary>
        /// Joins the named fields with colons so one string comparison checks several fields.
        /// </summary>
        private static string Join(JToken item, params string[] keys) => string.Join(":", keys.Select(k => (string)item[k]));

        [Fact]
        public void ListsTheMonthsCampaignsThatTheUserMaySee()
        {
            InsertRows();

            Assert.Equal(new[] { 91901 }, Campanhas("\"idCompany\": 47"));
            Assert.Equal(new[] { 91901 }, Campanhas("\"idCompany\": 91999, \"idUsername\": 91901, \"idProfile\": 1"));
            Assert.Empty(Campanhas("\"idCompany\": 91999, \"idUsername\": 91902, \"idProfile\": 1"));
            // A vehicle user with no advertisers sees its company's campaigns when a vehicle there names its e-mail.
            Assert.Empty(Campanhas("\"idCompany\": 91901, \"idUsername\": 91902, \"idProfile\": 3, \"email\": \"x919@example.test\""));
            Assert.Equal(new[] { 91901 }, Campanhas("\"idCompany\": 91901, \"idUsername\": 91902, \"idProfile\": 3, \"email\": \"v919@example.test\""));
        }

        [Fact]
        public void DetailsTheCampaignPerCircuit()
        {
            InsertRows();

            var info = Send("Campanhas/Realizado/91901");

            // Planned 100 x 5 screen-days = 500; delivered 60+30+50 on the 4th plus 100 on the 5th
            // = 240; 240/500 = 48%. The 2 points are P1 and P2, the 3 screens P1/A, P1/B and P2/A,
            // and the OP codes come back sorted though inserted the other way.
            Assert.Equal("Campanha 919:Veiculo 919:OP1|OP2:2:3:500:240:48", Join(info, "titulo", "veiculo", "codigosOp", "totalPontos", "totalTelas", "totalPrevisto", "totalRealizado", "totalPercentual"));
            // Circuit A holds all 240 delivered plays of its 400 planned (60%); circuit B's 100
            // planned have no delivered rows.
            Assert.Equal(new[] { "Circuito A 919:1:2:400:240:60", "Circuito B 919:1:1:100:0:0" },
                info["circuitos"].Select(c => Join(c, "descricao", "pontos", "telas", "previsto", "realizado", "percentual")));
            // The invalidated total adds the two invalidated rows, 20 + 10.
            Assert.Equal(30, (int)Send("Campanhas/Invalidado/91901")["totalRealizado"]);
        }

        [Fact]
        public void BuildsTheDeliveredPlaysOfTheChosenCircuits()
        {
            InsertRows();

            var dados = Send("Campanhas/Circuitos/Realizado/91901", "[91901]");

            // On circuit 91901 the 4th has both screens delivering 90 + 50 = 140 of 200 (70%), the
            // 5th only screen A with 100 of 200 (50%). The day label is dd/MM/yyyy with the stored
            // weekday.
            Assert.Equal(new[] { "04/03/2019 (Seg):2:200:2:140:70", "05/03/2019 (Ter):2:200:1:100:50" },
                dados["exibicoesDias"].Select(d => Join(d, "dia", "telasPrevisto", "previsto", "telasRealizado", "realizado", "percentual")));
            var horas = dados["circuitoDayParts"];
            // The list has 24 hours; the hour-10 rows sum to 210 and hour 11 to 30, which come
            // back halved as 105 and 15, and hour 12 has none.
            Assert.Equal("24:105:15:0:480", $"{horas.Count()}:{horas[10]["realizado"]}:{horas[11]["realizado"]}:{horas[12]["realizado"]}:{horas[10]["maxPrevistoNoDia"]}");
            // P1/B planned 100 on the 5th but has no delivered row, so it is the only point not
            // reported.
            Assert.Equal(new[] { "05/03/2019 (Ter):P1:B:100" }, dados["pontosNaoReportados"].Select(p => Join(p, "dia", "codigo", "player", "previsto")));
            // The invalidated indicators stay null on the delivered route.
            Assert.Equal(JTokenType.Null, dados["indicadoresInvalidados"].Type);
        }

        [Fact]
        public void BuildsTheInvalidatedPlaysWithTheirCauses()
        {
            InsertRows();

            var dados = Send("Campanhas/Circuitos/Invalidado/91901", "[91901]");
            // Two invalidated rows on two days, one counted as duplicate and one as late, so each
            // cause is 50%.
            Assert.Equal("2:2:1:1:50:50:2", Join(dados["indicadoresInvalidados"], "total", "qtdDias", "porDuplicidade", "porAtraso", "porDuplicidadePercentual", "porAtrasoPercentual", "mediaQtdDiasAtrasado"));
            // On this route the day totals count invalidated plays: 20 + 10 = 30.
            Assert.Equal(30, (int)dados["totalExibicoesDias"]["realizado"]);
            // The chart's series names hold only 91901, and its first two data items are the late
            // and duplicate shares, in that order.
            Assert.Equal("91901|Por Atraso:50|Por Duplicidade:50", string.Join("|", dados["totaisInvalidadosChart"]["serieName"].Select(n => (string)n).Concat(
                dados["totaisInvalidadosChart"]["serieData"].Take(2).Select(c => $"{c["name"]}:{string.Join(",", c["data"])}"))));

            var atraso = Send("Campanhas/Circuitos/Invalidado/91901/5", "[91901]");
            // With the trailing 5 only the 4 March P1/B row comes back, its 10 invalidated plays
            // against 100 planned.
            Assert.Equal(new[] { "04/03/2019 (Seg):P1:B:100:10" }, atraso["pontosReportados"].Select(p => Join(p, "dia", "codigo", "player", "previsto", "realizado")));
        }
    }
}
