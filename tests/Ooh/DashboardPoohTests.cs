using Newtonsoft.Json.Linq;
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
            Db.Sql("OOH", @"DELETE FROM [mooh].[dbo].[Campanha] WHERE [IdCampanha] IN (91911, 91912); DELETE FROM [mooh].[dbo].[Veiculo] WHERE [IdVeiculo] = 91911;
                DELETE FROM [mooh].[dbo].[PontoOoh] WHERE [IdPontoOoh] IN (91911, 91912); DELETE FROM [mooh].[dbo].[PontoOohPreco] WHERE [IdVeiculo] = 91911;
                DELETE FROM [mooh].[dbo].[CampanhaDashboardPrevisto] WHERE [IdCampanha] IN (91911, 91912);
                DELETE FROM [mooh].[dbo].[CampanhaDashboardRealizado] WHERE [IdCampanha] IN (91911, 91912);
                DELETE FROM [cysatix].[dbo].[Anunciante] WHERE [IdAnunciante] IN (91911, 91912);
                INSERT INTO [cysatix].[dbo].[Anunciante] ([IdAnunciante], [Anunciante]) VALUES (91911, 'Anunciante A 919'), (91912, 'Anunciante B 919');
                INSERT INTO [mooh].[dbo].[Veiculo] ([IdVeiculo], [Descricao]) VALUES (91911, 'Veiculo 9191');
                INSERT INTO [mooh].[dbo].[Campanha] ([IdCampanha], [IdStatusCampanha], [IdVeiculo], [Titulo], [IdAnunciante])
                VALUES (91911, 4, 91911, 'Campanha A 919', 91911), (91912, 4, 91911, 'Campanha B 919', 91912);
                INSERT INTO [mooh].[dbo].[PontoOoh] ([IdPontoOoh], [IdVeiculo], [IdSetor]) VALUES (91911, 91911, 1), (91912, 91911, 2);
                INSERT INTO [mooh].[dbo].[PontoOohPreco] ([IdVeiculo], [CodigoPontoOohFiliado], [CodigoPlayerPontoOoh], [Data], [Preco])
                VALUES (91911, 'P1', 'A', '2091-11-01', 0.5), (91911, 'P2', 'A', '2091-11-01', 1);
                INSERT INTO [mooh].[dbo].[CampanhaDashboardPrevisto] ([IdCampanha], [IdCampanhaPontoOoh], [IdCircuito], [IdPontoOoh], [Data], [DiaDaSemana],
                    [CodigoPontoOohFiliado], [CodigoPlayerPontoOoh], [Ponto], [Setor], [IdAdminAreaLevel1], [AdminAreaLevel1ShortName], [IdAdminAreaLevel2], [AdminAreaLevel2LongName], [QtdDias])
                VALUES (91911, 1, 1, 91911, '2091-11-04', 'Seg', 'P1', 'A', 'Ponto 1', 'Setor 1', 'Q9', 'Q9', '1', 'Cidade 1', 1),
                       (91911, 2, 1, 91912, '2091-11-04', 'Seg', 'P2', 'A', 'Ponto 2', 'Setor 2', 'R9', 'R9', '2', 'Cidade 2', 1),
                       (91912, 3, 1, 91911, '2091-11-05', 'Ter', 'P1', 'A', 'Ponto 1', 'Setor 1', 'Q9', 'Q9', '1', 'Cidade 1', 1);
                INSERT INTO [mooh].[dbo].[CampanhaDashboardRealizado] ([IdCampanha], [IdCampanhaPontoOoh], [IdCircuito], [Data], [Hora], [CodigoPontoOohFiliado], [CodigoPlayerPontoOoh], [Realizado])
                VALUES (91911, 1, 1, '2091-11-04', '10:00', 'P1', 'A', 30), (91911, 1, 1, '2091-11-04', '11:00', 'P1', 'A', 10),
                       (91911, 2, 1, '2091-11-04', '10:00', 'P2', 'A', 60), (91912, 3, 1, '2091-11-05', '10:00', 'P1', 'A', 100)");
            Db.MySql("DELETE FROM geo_uf_cods WHERE cod_uf = 19; INSERT INTO geo_uf_cods (cod_uf, estado, uf) VALUES (19, 'Estado 919', 'Q9')");
        }

        private static JToken Post(string url, string filter)
        {
            var response = Api.Send(HttpMethod.Post, "ooh/dashboard/Pooh/" + url, "{\"mes\": \"11\", \"ano\": \"2091\"" + filter + "}");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return Api.Json(response);
        }

        [Fact]
        public void TotalsThePricedPlaysOfTheMonthPerAdvertiser()
        {
            InsertRows();

            var total = Post("TotalGeral", "");
            Assert.Equal("200:130", $"{total["realizado"]}:{(double)total["preco"]}");

            var anunciantes = Post("Anunciantes", "").Where(a => (int)a["idAnunciante"] > 91900 && (int)a["idAnunciante"] < 92000);
            Assert.Equal(new[] { "Anunciante A 919:100:80", "Anunciante B 919:100:50" },
                anunciantes.Select(a => $"{a["anunciante"]}:{a["realizado"]}:{(double)a["preco"]}").OrderBy(a => a));
            Assert.Equal(new[] { "Anunciante A 919:40:20", "Anunciante B 919:100:50" },
                Post("Anunciantes", ", \"geoEstado\": [\"19\"]").Where(a => (int)a["idAnunciante"] > 91900 && (int)a["idAnunciante"] < 92000)
                    .Select(a => $"{a["anunciante"]}:{a["realizado"]}:{(double)a["preco"]}").OrderBy(a => a));
        }

        [Fact]
        public void DetailsTheChosenAdvertisersPerDayHourAndPoint()
        {
            InsertRows();

            var dados = Post("Detalhes", ", \"idAnunciantes\": [91911]");
            Assert.Equal(new[] { "04/11/2091 (Seg):100:80" }, dados["exibicoesDias"].Select(d => $"{d["dia"]}:{d["realizado"]}:{(double)d["preco"]}"));
            Assert.Equal("90:10", $"{dados["circuitoDayParts"][10]["realizado"]}:{dados["circuitoDayParts"][11]["realizado"]}");
            Assert.Equal(new[] { "Cidade 1:40:40", "Cidade 2:60:60" }, dados["cidadesRealizados"].Select(c => $"{c["cidade"]}:{c["realizado"]}:{(double)c["percentual"]}").OrderBy(c => c));

            // The state filter takes the codes that Anunciantes takes.
            var sp = Post("Detalhes", ", \"idAnunciantes\": [91911], \"geoEstado\": [\"19\"]");
            Assert.Equal(new[] { "P1:40" }, sp["pontosReportados"].Select(p => $"{p["codigo"]}:{p["realizado"]}"));
        }

        [Fact]
        public void ListsTheActiveSectors()
        {
            Db.Sql("OOH", @"DELETE FROM [mooh].[dbo].[Setor] WHERE [IdSetor] IN (91911, 91912);
                INSERT INTO [mooh].[dbo].[Setor] ([IdSetor], [Descricao], [Ativo]) VALUES (91911, 'Setor 919', 1), (91912, 'Inativo 919', 0)");

            var response = Api.Send(HttpMethod.Get, "ooh/dashboard/Pooh/Setores");

            Assert.Equal(new[] { "Setor 919" }, Api.Json(response).Where(s => (int)s["idSetor"] > 91900).Select(s => (string)s["descricao"]));
        }
    }
}
