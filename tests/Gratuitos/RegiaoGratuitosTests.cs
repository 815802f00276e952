using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Gratuitos
{
    public class RegiaoGratuitosTests
    {
        private static string[] Own(JToken list) => list.Where(t => (int)t["idRegiao"] / 10 == 912).Select(t => $"{t["idRegiao"]} {t["descricaoRegiao"]}").ToArray();

        [Fact]
        public void ListsAllReadsOneAndListsThoseInTheMonthsPlanner()
        {
            GratuitosData.Seed();

            Assert.Equal(new[] { "9121 Regiao 912", "9122 Regiao 912 B" }, Own(Api.Json(Api.Send(HttpMethod.Get, "Gratuitos/RegiaoGratuitos"))));
            Assert.Equal(new[] { "9122 Regiao 912 B" }, Own(new JArray(Api.Json(Api.Send(HttpMethod.Get, "Gratuitos/RegiaoGratuitos/9122")))));
            Assert.Equal(new[] { "9121 Regiao 912" }, Own(Api.Json(Api.Send(HttpMethod.Post, "Gratuitos/RegiaoGratuitos", GratuitosData.Filtros(3)))));
            Assert.Equal(new[] { "9122 Regiao 912 B" }, Own(Api.Json(Api.Send(HttpMethod.Post, "Gratuitos/RegiaoGratuitos", GratuitosData.Filtros(4)))));
        }
    }
}
