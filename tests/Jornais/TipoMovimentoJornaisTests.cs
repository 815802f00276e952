/*
 * Checks that movement types come sorted by code, with codes 7 to 9 left out.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Jornais
{
    public class TipoMovimentoJornaisTests
    {
        [Fact]
        public void ListsTheMovementTypesInCodeOrderLeavingOutSevenToNine()
        {
            Db.MySql("DELETE FROM tipo_movimento WHERE codTipoMovimento IN (91002, 91001)");
            // The rows are inserted in reverse order, so a list in insertion order would fail.
            Db.MySql("INSERT INTO tipo_movimento VALUES (91002, 'Mov B 910'), (91001, 'Mov A 910')");
            // INSERT IGNORE makes sure codes 7–9 exist, so their absence proves the filter.
            Db.MySql("INSERT IGNORE INTO tipo_movimento VALUES (7, 'Outros'), (8, 'Outros'), (9, 'Outros')");

            var tipos = Api.Json(Api.Send(HttpMethod.Get, "Jornais/TipoMovimentoJornais"));

            var ids = tipos.Select(t => (int)t["idTipoMovimento"]).ToList();
            Assert.Equal(new[] { 91001, 91002 }, ids.Where(i => i > 91000));
            Assert.Equal("Mov A 910", (string)tipos.First(t => (int)t["idTipoMovimento"] == 91001)["descricaoTipoMovimento"]);
            Assert.DoesNotContain(ids, i => i >= 7 && i <= 9);
            Assert.Equal(ids.OrderBy(i => i), ids);
        }
    }
}
