/*
 * Checks that the category list answers exactly three categories in this order, each shown as its
 * list of ids followed by its description.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.PosicaoParticipacao
{
    public class CategoriaTests
    {
        [Fact]
        public void ListsTheCategoriesWithTheirCirculationCodes()
        {
            var categorias = Api.Json(Api.Send(HttpMethod.Get, "PosicaoParticipacao/Categoria"));

            Assert.Equal(new[] { "4 Jornal Pago", "2,3,5,6,9,10 Controladas", "1,11 Revista Paga" }, categorias.Select(c => $"{c["idCategoria"]} {c["descricaoCategoria"]}"));
        }
    }
}
