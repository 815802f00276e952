/*
 * Checks, with no database setup, that the platform endpoint returns a fixed list of ten ids in a
 * set order, and checks the description of the fourth entry.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests._Shared
{
    public class PlataformaTests
    {
        [Fact]
        public void ListsTheTenPlatforms()
        {
            var plataformas = Api.Json(Api.Send(HttpMethod.Get, "_Shared/Plataforma"));

            Assert.Equal(new[] { "jornal", "jornalSuplemento", "revistaSemanal", "revistaMensal", "revistaDemais", "controlada", "gratuito", "desktop", "smartphone", "tablet" },
                plataformas.Select(p => (string)p["idPlataforma"]));
            Assert.Equal("Revistas - Quinzenais/Mensais", (string)plataformas[3]["descricaoPlataforma"]);
        }
    }
}
