/*
 * Tests the advertiser dashboard endpoints for November 2091: the month's total of delivered and
 * priced plays, the same per advertiser, and a day, hour, city and point breakdown for chosen
 * advertisers, each optionally narrowed to states by code. Price is plays times the price of the
 * point and screen, so the total is 40 x 0.5 + 60 x 1 + 100 x 0.5 = 130.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Ooh
{
    public class DashboardPoohTests
    {
        // November 2091, vehicle 91911: advertiser 91911 plays 40 on P1/A (state Q9, price 0.5) and 60 on P2/A (state R9,
        // price 1) on the 4th; advertiser 91912 plays 100 on P1/A on the 5th. State code 19 is uf Q9 in MySQL.
        private static void InsertRows()
        {
            // The advertisers live in the cysatix database and are reset with the other rows, so
            // the names asserted are known.
            Db.Sql("OOH", @"DELETE FROM Campanha WHERE IdCampanha IN (91911, 91912); DELETE FROM Veiculo WHERE IdVeiculo = 91911;
                DELETE FROM PontoOoh WHERE IdPontoOoh IN (91911, 91912); DELETE FROM PontoOohPreco WHERE IdVeiculo = 91911;
                DELETE FROM CampanhaDashboardPrevisto WHERE IdCampanha IN (91911, 91912); DELETE FROM CampanhaDashboardRealizado WHERE IdCampanha IN (91911, 91912);
                DELETE FROM cysatix.dbo.Anunciante WHERE IdAnunciante IN (91911, 91912);
                INSERT INTO cysatix.dbo.Anunciante (IdAnunciante, Anunciante) VALUES (91911, 'Anunciante A 919'), (91912, 'Anunciante B 919');
                INSERT INTO Veiculo (IdVeiculo, Descricao) VALUES (91911, 'Veiculo 9191');
                INSERT INTO Campanha (IdCampanha, IdStatusCampanha, IdVeiculo, Titulo, IdAnunciante) VALUES (91911, 4, 91911, 'Campanha A 919', 91911), (91912, 4, 91911, 'Campanha B 919', 91912);
                INSERT INTO PontoOoh (IdPontoOoh, IdVeiculo, IdSetor) VALUES (91911, 91911, 1), (91912, 91911, 2);
                INSERT INTO PontoOohPreco VALUES (91911, 'P1', 'A', '2091-11-01', 0.5), (91911, 'P2', 'A', '2091-11-01', 1);
                INSERT INTO CampanhaDashboardPrevisto (IdCampanha, IdCampanhaPontoOoh, IdCircuito, IdPontoOoh, Data, DiaDaSemana, CodigoPontoOohFiliado,
                    CodigoPlayerPontoOoh, Ponto, IdAdminAreaLevel1, AdminAreaLevel1ShortName, IdAdminAreaLevel2, AdminAreaLevel2LongName, QtdDias)
                VALUES (91911, 1, 1, 91911, '2091-11-04', 'Seg', 'P1', 'A', 'Ponto 1', 'Q9', 'Q9', '1', 'Cidade 1', 1),
                       (91911, 2, 1, 91912, '2091-11-04', 'Seg', 'P2', 'A', 'Ponto 2', 'R9', 'R9', '2', 'Cidade 2', 1),
                       (91912, 3, 1, 91911, '2091-11-05', 'Ter', 'P1', 'A', 'Ponto 1', 'Q9', 'Q9', '1', 'Cidade 1', 1);
                INSERT INTO CampanhaDashboardRealizado VALUES (91911, 1, 1, '2091-11-04', '10:00', 'P1', 'A', 30), (91911, 1, 1, '2091-11-04', '11:00', 'P1', 'A', 10),
                       (91911, 2, 1, '2091-11-04', '10:00', 'P2', 'A', 60), (91912, 3, 1, '2091-11-05', '10:00', 'P1', 'A', 100)");
            // Only P1's plays carry state Q9, so filtering on code 19 keeps P1 and drops P2.
            Db.MySql("DELETE FROM geo_uf_cods WHERE cod_uf = 19; INSERT INTO geo_uf_cods (cod_uf, estado, uf) VALUES (19, 'Estado 919', 'Q9')");
        }

        /// <summary>
        /// Every request is for November 2091; filter is appended inside the JSON object, so it
        /// must be empty or start with a comma.
        /// </summary>
        private static JToken Post(string url, string filter)
        {
            var response = Api.Send(HttpMethod.Post, "ooh/dashboard/Pooh/" + url, "{\"mes\": \"11\", \"ano\": \"2091\"" + filter + "}");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return Api.Json(response);
        }

        /// <summary>
        /// Sorts the joined rows so that assertions do not depend on the API's order.
        /// </summary>
        private static string[] Rows(IEnumerable<JToken> list, params string[] keys) => list.Select(r => string.Join(":", keys.Select(k => (string)r[k]))).OrderBy(r => r).ToArray();

        [Fact]
        public void TotalsThePricedPlaysOfTheMonthPerAdvertiser()
        {
            InsertRows();

            Assert.Equal(new[] { "200:130" }, Rows(new[] { Post("TotalGeral", "") }, "realizado", "preco"));
            // Advertiser ids 91910 to 91919 keep only the two seeded here.
            var mine = Post("Anunciantes", "").Where(a => (int)a["idAnunciante"] / 10 == 9191);
            // A: 40 x 0.5 + 60 x 1 = 80; B: 100 x 0.5 = 50.
            Assert.Equal(new[] { "Anunciante A 919:100:80", "Anunciante B 919:100:50" }, Rows(mine, "anunciante", "realizado", "preco"));
            mine = Post("Anunciantes", ", \"geoEstado\": [\"19\"]").Where(a => (int)a["idAnunciante"] / 10 == 9191);
            // With state code 19 advertiser A keeps only its 40 plays on P1 (price 20), while all
            // of B's plays are on P1 and stay.
            Assert.Equal(new[] { "Anunciante A 919:40:20", "Anunciante B 919:100:50" }, Rows(mine, "anunciante", "realizado", "preco"));
        }

        [Fact]
        public void DetailsTheChosenAdvertisersPerDayHourAndPoint()
        {
            InsertRows();

            var dados = Post("Detalhes", ", \"idAnunciantes\": [91911]");
            // Only advertiser 91911 is chosen, so the single day is the 4th with its 100 plays
            // priced 80.
            Assert.Equal(new[] { "04/11/2091 (Seg):100:80" }, Rows(dados["exibicoesDias"], "dia", "realizado", "preco"));
            // Hour 10 adds 30 on P1 and 60 on P2 = 90, hour 11 holds P1's other 10, and hours with
            // no plays are left out before comparing.
            Assert.Equal(new[] { "10:00:90", "11:00:10" }, Rows(dados["circuitoDayParts"].Where(h => (int)h["realizado"] > 0), "horaFormatada", "realizado"));
            // Each city's percentual is its share of the advertiser's 100 plays: 40% and 60%.
            Assert.Equal(new[] { "Cidade 1:40:40", "Cidade 2:60:60" }, Rows(dados["cidadesRealizados"], "cidade", "realizado", "percentual"));

            // The state filter takes the codes that Anunciantes takes.
            var q9 = Post("Detalhes", ", \"idAnunciantes\": [91911], \"geoEstado\": [\"19\"]");
            Assert.Equal(new[] { "P1:40" }, Rows(q9["pontosReportados"], "codigo", "realizado"));
        }

        [Fact]
        public void ListsTheActiveSectors()
        {
            Db.Sql("OOH", "DELETE FROM Setor WHERE IdSetor IN (91911, 91912); INSERT INTO Setor VALUES (91911, 'Setor 919', 1), (91912, 'Inativo 919', 0)");

            var response = Api.Send(HttpMethod.Get, "ooh/dashboard/Pooh/Setores");

            // Only the active sector comes back; ids above 91900 leave out sectors already in the
            // database.
            Assert.Equal(new[] { "Setor 919" }, Api.Json(response).Where(s => (int)s["idSetor"] > 91900).Select(s => (string)s["descricao"]));
        }
    }
}
