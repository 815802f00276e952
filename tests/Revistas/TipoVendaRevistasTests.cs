/*
 * Checks that the sale-type endpoint answers exactly two entries, id 2 before id 1, each formatted
 * as its id followed by its description.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Revistas
{
    public class TipoVendaRevistasTests
    {
        [Fact]
        public void ListsSubscriptionsThenSingleCopies()
        {
            var tipos = Api.Json(Api.Send(HttpMethod.Get, "Revistas/TipoVendaRevistas"));

            Assert.Equal(new[] { "2 Assinaturas", "1 Venda Avulsa" }, tipos.Select(t => $"{t["idTipoVenda"]} {t["descricaoTipoVenda"]}"));
        }
    }
}
