/*
 * Checks that the sale-type list answers exactly two entries, subscriptions (2) before single-copy
 * sales (1), so it is not in ascending id order.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Jornais
{
    public class TipoVendaJornaisTests
    {
        [Fact]
        public void ListsSubscriptionsAndSingleCopySales()
        {
            var tipos = Api.Json(Api.Send(HttpMethod.Get, "Jornais/TipoVendaJornais"));

            Assert.Equal(new[] { "2:Assinaturas", "1:Venda Avulsa" },
                tipos.Select(t => (int)t["idTipoVenda"] + ":" + (string)t["descricaoTipoVenda"]));
        }
    }
}
