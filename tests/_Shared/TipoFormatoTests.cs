/*
 * Checks the two fixed format types without database setup; Digital (id 2) is expected before
 * Impressa (id 1).
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests._Shared
{
    public class TipoFormatoTests
    {
        [Fact]
        public void ListsDigitalAndPrintFormats()
        {
            var tipos = Api.Json(Api.Send(HttpMethod.Get, "_Shared/TipoFormato"));

            Assert.Equal(new[] { "2:Digital", "1:Impressa" }, tipos.Select(t => t["idTipoFormato"] + ":" + t["descricaoTipoFormato"]));
        }
    }
}
