/*
 * Seeds three circulation types and checks that the magazine list keeps the two with platform "R".
 * They are ordered by description, so Controlada comes before Paga. The 911 id range keeps other
 * rows out of the comparison.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Revistas
{
    public class TipoCirculacaoTests
    {
        [Fact]
        public void ListsTheMagazineCirculationTypesByName()
        {
            Db.Sql("QUAVOMEX", "DELETE FROM [cysatix].[dbo].[TipoCirculacao] WHERE [idTipoCirculacao] IN (91101, 91102, 91103)");
            Db.Sql("QUAVOMEX", @"INSERT INTO [cysatix].[dbo].[TipoCirculacao] ([idTipoCirculacao], [descricaoCirculacao], [plataforma])
                VALUES (91101, N'Zz Paga 911', 'R'), (91102, N'Zz Jornal 911', 'J'), (91103, N'Zz Controlada 911', 'R')");

            var tipos = Api.Json(Api.Send(HttpMethod.Get, "revistas/tipocirculacao")).Where(t => (int)t["idTipoCirculacao"] / 100 == 911);

            Assert.Equal(new[] { "91103 Zz Controlada 911 R", "91101 Zz Paga 911 R" }, tipos.Select(t => $"{t["idTipoCirculacao"]} {t["descricaoCirculacao"]} {t["plataforma"]}"));
        }
    }
}
