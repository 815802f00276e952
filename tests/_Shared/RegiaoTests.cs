/*
 * Seeds three regions in MySQL and checks that the list is ordered by name and leaves out region
 * 6, while a read by id still returns region 6.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests._Shared
{
    public class RegiaoTests
    {
        [Fact]
        public void ListsTheRegionsByNameLeavingOutRegionSixAndReadsOne()
        {
            Db.MySql("DELETE FROM geo_regions WHERE cod_region IN (6, 90901, 90902)");
            Db.MySql("INSERT INTO geo_regions (cod_region, region) VALUES (6, 'Regiao909 Fora'), (90901, 'Regiao909 Zeta'), (90902, 'Regiao909 Alfa')");

            var regioes = Api.Json(Api.Send(HttpMethod.Get, "_Shared/Regiao"))
                .Where(r => ((string)r["descricaoRegiao"]).StartsWith("Regiao909")).ToList();
            // Alfa (90902) sorts before Zeta (90901), so the order follows name, not id.
            Assert.Equal(new[] { 90902, 90901 }, regioes.Select(r => (int)r["idRegiao"]));

            Assert.Equal("Regiao909 Fora", (string)Api.Json(Api.Send(HttpMethod.Get, "_Shared/Regiao/6"))["descricaoRegiao"]);
            Assert.Equal("Regiao909 Zeta", (string)Api.Json(Api.Send(HttpMethod.Get, "_Shared/Regiao/90901"))["descricaoRegiao"]);
        }
    }
}
