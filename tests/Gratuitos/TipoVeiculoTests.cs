using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Gratuitos
{
    public class TipoVeiculoTests
    {
        private static string[] Own(JToken list) => list.Where(t => (int)t["idTipoVeiculo"] / 100 == 912).Select(t => $"{t["idTipoVeiculo"]} {t["descricaoTipoVeiculo"]}").ToArray();

        [Fact]
        public void ListsAllReadsOneAndListsThoseInTheMonthsPlanner()
        {
            GratuitosData.Seed();

            Assert.Equal(new[] { "91202 Rural 912", "91201 Urbano 912" }, Own(Api.Json(Api.Send(HttpMethod.Get, "Gratuitos/TipoVeiculo"))));
            Assert.Equal(new[] { "91201 Urbano 912" }, Own(new JArray(Api.Json(Api.Send(HttpMethod.Get, "Gratuitos/TipoVeiculo/91201")))));
            Assert.Equal(new[] { "91201 Urbano 912" }, Own(Api.Json(Api.Send(HttpMethod.Post, "Gratuitos/TipoVeiculo", GratuitosData.Filtros(3)))));
            Assert.Equal(new[] { "91202 Rural 912" }, Own(Api.Json(Api.Send(HttpMethod.Post, "Gratuitos/TipoVeiculo", GratuitosData.Filtros(4)))));
        }
    }
}
