/*
 * Seeds two blog categories in MySQL and checks that Blog/Categorias lists them sorted by name.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Blog
{
    public class CategoriasTests
    {
        [Fact]
        public void ListsTheCategoriesByName()
        {
            Db.MySql("DELETE FROM blog_categoria WHERE idCategoria IN (91503, 91504)");
            Db.MySql("INSERT INTO blog_categoria (idCategoria, descricaoCategoria, classe) VALUES (91503, 'Cat915 Z', 'css-z'), (91504, 'Cat915 Y', 'css-y')");

            var categorias = Api.Json(Api.Send(HttpMethod.Get, "Blog/Categorias"))
                .Where(c => (int)c["idCategoria"] >= 91503 && (int)c["idCategoria"] <= 91504).ToList();

            // Y listed before Z, against id order, shows the sort by name. The descricaoCategoria
            // and classe columns come back as categoria and css.
            Assert.Equal(new[] { "Cat915 Y/css-y", "Cat915 Z/css-z" }, categorias.Select(c => c["categoria"] + "/" + c["css"]));
        }
    }
}
