/*
 * Checks that the edition-type list answers exactly two groups in this order, each pairing its
 * comma-joined edition ids with a description.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Jornais
{
    public class TipoEdicaoJornaisTests
    {
        [Fact]
        public void ListsMainAndSupplementEditions()
        {
            var tipos = Api.Json(Api.Send(HttpMethod.Get, "Jornais/TipoEdicaoJornais"));

            Assert.Equal(new[] { "1,2,5,6:Principal", "3,4,7,8:Suplemento" },
                tipos.Select(t => (string)t["idsTipoEdicao"] + ":" + (string)t["descricaoTipoEdicao"]));
        }
    }
}
