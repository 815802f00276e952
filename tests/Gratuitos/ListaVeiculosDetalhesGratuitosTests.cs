using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Gratuitos
{
    public class ListaVeiculosDetalhesGratuitosTests
    {
        private static string[] Post(string filtros) =>
            Api.Json(Api.Send(HttpMethod.Post, "Gratuitos/ListaVeiculosDetalhesGratuitos", filtros))
                .Where(r => (int)r["idVeiculo"] / 100 == 912)
                .Select(r => string.Join("|", new[] { "idPontoDistribuicao", "descricaoTipoPonto", "descricaoObservacao", "latitude", "longitude", "descricaoCidade", "descricaoEstado", "descricaoZona", "qtdePontos", "distribuicao" }
                    .Select(k => (string)r[k]))).ToArray();

        [Fact]
        public void AveragesEachPointOverTheTitlesDistributionDays()
        {
            GratuitosData.Seed();

            // 300 and 90 audited copies over the 3 published days of the title
            Assert.Equal(new[] { "1|Ponto 912 A|Banca|-23.5505|-46.6333|Cidade G|Estado G|Centro|2|100", "2|Ponto 912 B|Diversos|-22.9068|-43.1728|Cidade H|Estado H|Centro|1|30" }, Post(GratuitosData.Filtros(3)));

            var row = Api.Json(Api.Send(HttpMethod.Post, "Gratuitos/ListaVeiculosDetalhesGratuitos", GratuitosData.Filtros(3))).First(r => (int)r["idVeiculo"] == 91201);
            Assert.Equal("Gratuito 912|Cidade G|Ambiente Urbano 912|D,,,,,,S|True", $"{row["veiculo"]}|{row["cidadeVeiculo"]}|{row["descricaoTipoVeiculo"]}|{row["diasDaSemana"]}|{row["flagRegional"]}");
        }

        [Fact]
        public void KeepsTheChosenTitlesAndThePermittedStates()
        {
            GratuitosData.Seed();

            Assert.Equal(2, Post(GratuitosData.Filtros(3, ids: "[91201]", estados: "9121")).Length);
            Assert.Empty(Post(GratuitosData.Filtros(3, ids: "[91202]")));
            Assert.Empty(Post(GratuitosData.Filtros(3, estados: "9122")));
        }
    }
}
