/*
 * Checks, without database setup, the two fixed locality types: Capital with flagCapital true
 * first, then Interior with false.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests._Shared
{
    public class TipoLocalidadeTests
    {
        [Fact]
        public void ListsCapitalAndInterior()
        {
            var tipos = Api.Json(Api.Send(HttpMethod.Get, "_Shared/TipoLocalidade"));

            Assert.Equal(new[] { "True:Capital", "False:Interior" }, tipos.Select(t => t["flagCapital"] + ":" + t["descricaoTipoLocalidade"]));
        }
    }
}
