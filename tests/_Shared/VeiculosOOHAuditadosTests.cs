/*
 * Seeds one active and one inactive vehicle directly in the OOH database, then calls the list
 * endpoint and expects only the active one back.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests._Shared
{
    public class VeiculosOOHAuditadosTests
    {
        [Fact]
        public void ListsTheActiveOohVehicles()
        {
            // Clearing both ids first removes rows left by an earlier run before the same ids are
            // inserted.
            Db.Sql("OOH", "DELETE FROM [mooh].[dbo].[Veiculo] WHERE [IdVeiculo] IN (90901, 90902)");
            Db.Sql("OOH", "INSERT INTO [mooh].[dbo].[Veiculo] ([IdVeiculo], [Descricao], [Ativo]) VALUES (90901, 'Ooh909 Ativo', 1), (90902, 'Ooh909 Inativo', 0)");

            // Filtering on the Ooh909 prefix ignores other vehicles already in the table.
            var veiculos = Api.Json(Api.Send(HttpMethod.Get, "_Shared/VeiculosOOHAuditados"))
                .Where(v => ((string)v["veiculo"]).StartsWith("Ooh909")).ToList();

            Assert.Equal(90901, (int)veiculos.Single()["idVeiculo"]);
            Assert.Equal("Ooh909 Ativo", (string)veiculos.Single()["veiculo"]);
        }
    }
}
