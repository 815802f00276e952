/*
 * Checks that the sale-type list answers exactly these four types in this order, which follows the
 * descriptions alphabetically rather than the ids.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.PosicaoParticipacao
{
    public class TipoVendaTests
    {
        [Fact]
        public void ListsTheSaleTypes()
        {
            var tipos = Api.Json(Api.Send(HttpMethod.Get, "PosicaoParticipacao/TipoVenda"));

            Assert.Equal(new[] { "2 Assinatura", "5 Gratuita", "4 Paga", "1 Venda Avulsa" }, tipos.Select(t => $"{t["idTipoVenda"]} {t["descricaoTipoVenda"]}"));
        }
    }
}
