using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Gratuitos
{
    public class EstadoGratuitosTests
    {
        private static string[] Own(JToken list) => list.Where(t => (int)t["idEstado"] / 10 == 912).Select(t => $"{t["idEstado"]} {t["descricaoEstado"]}").ToArray();

        [Fact]
        public void ListsAllReadsOneAndListsThoseInTheMonthsPlanner()
        {
            GratuitosData.Seed();

            Assert.Equal(new[] { "9121 Estado G", "9122 Estado H" }, Own(Api.Json(Api.Send(HttpMethod.Get, "Gratuitos/EstadoGratuitos"))));
            Assert.Equal(new[] { "9122 Estado H" }, Own(new JArray(Api.Json(Api.Send(HttpMethod.Get, "Gratuitos/EstadoGratuitos/9122")))));
            Assert.Equal(new[] { "9121 Estado G" }, Own(Api.Json(Api.Send(HttpMethod.Post, "Gratuitos/EstadoGratuitos", GratuitosData.Filtros(3)))));
            Assert.Equal(new[] { "9122 Estado H" }, Own(Api.Json(Api.Send(HttpMethod.Post, "Gratuitos/EstadoGratuitos", GratuitosData.Filtros(4)))));
        }
    }
}
