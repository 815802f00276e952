using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Gratuitos
{
    public class TipoPontoTests
    {
        private static string[] Own(JToken list) => list.Where(t => (int)t["idTipoPonto"] / 100 == 912).Select(t => $"{t["idTipoPonto"]} {t["descricaoTipoPonto"]}").ToArray();

        [Fact]
        public void ListsAllReadsOneAndListsThoseInTheMonthsPlanner()
        {
            GratuitosData.Seed();

            Assert.Equal(new[] { "91201 Ponto 912 A", "91202 Ponto 912 B" }, Own(Api.Json(Api.Send(HttpMethod.Get, "Gratuitos/TipoPonto"))));
            Assert.Equal(new[] { "91201 Ponto 912 A" }, Own(new JArray(Api.Json(Api.Send(HttpMethod.Get, "Gratuitos/TipoPonto/91201")))));
            Assert.Equal(new[] { "91201 Ponto 912 A", "91202 Ponto 912 B" }, Own(Api.Json(Api.Send(HttpMethod.Post, "Gratuitos/TipoPonto", GratuitosData.Filtros(3)))));
            Assert.Equal(new[] { "91202 Ponto 912 B" }, Own(Api.Json(Api.Send(HttpMethod.Post, "Gratuitos/TipoPonto", GratuitosData.Filtros(4)))));
        }
    }
}
