/*
 * Calls the state controller directly rather than over HTTP, after seeding two MySQL states, to
 * check the list's name order and a lookup by id.
 */
using REST.Cysatix.Controllers._Shared;
using System.Linq;
using Xunit;

namespace Tests._Shared
{
    public class EstadoTests
    {
        [Fact]
        public void ListsTheStatesByNameAndReadsOne()
        {
            Db.MySql("DELETE FROM geo_uf_cods WHERE cod_uf IN (91, 92)");
            Db.MySql("INSERT INTO geo_uf_cods (cod_uf, estado, uf) VALUES (91, 'Zeta Teste', 'ZT'), (92, 'Alfa Teste', 'AT')");
            var controller = new EstadoController();

            var estados = controller.Get().Where(e => e.idEstado == 91 || e.idEstado == 92).ToList();
            Assert.Equal(new[] { "Alfa Teste", "Zeta Teste" }, estados.Select(e => e.descricaoEstado));

            var estado = controller.Get(91);
            Assert.Equal("ZT", estado.uf);
            // Id 99 is not seeded here, and a missing id is expected to come back as null.
            Assert.Null(controller.Get(99));
        }
    }
}
