/*
 * Checks that Controladas/TipoVendaControladas lists exactly two sale types, free (5) before paid
 * (4), without seeding any rows.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Controladas
{
    public class TipoVendaControladasTests
    {
        [Fact]
        public void ListsFreeThenPaid()
        {
            var tipos = Api.Json(Api.Send(HttpMethod.Get, "Controladas/TipoVendaControladas"));

            Assert.Equal(new[] { "5 Gratuita", "4 Paga" }, tipos.Select(t => $"{t["idTipoVenda"]} {t["descricaoTipoVenda"]}"));
        }
    }
}
