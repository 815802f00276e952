/*
 * Checks, without database setup, that the edition-type endpoint returns two fixed groups, each a
 * description paired with its list of codes.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests._Shared
{
    public class TipoEdicaoTests
    {
        [Fact]
        public void ListsMainAndSupplementEditionCodes()
        {
            var tipos = Api.Json(Api.Send(HttpMethod.Get, "_Shared/TipoEdicao"));

            Assert.Equal(new[] { "Principal:1,2,5,6", "Suplemento:3,4,7,8" }, tipos.Select(t => t["descricaoTipoEdicao"] + ":" + t["idsTipoEdicao"]));
        }
    }
}
