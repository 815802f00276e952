/*
 * Checks the public blog listing: the newest published posts first with a shortened description,
 * the page below a given post, and filtering by category or by text. Insert seeds posts dated 2099
 * so that they are the newest, which lets the first test read them from the top of the list. The
 * seed includes one post with a 300-character body and one draft.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Blog
{
    public class PostsTests
    {
        private static void Insert()
        {
            Db.MySql("DELETE FROM blog_categoria WHERE idCategoria IN (91501, 91502)");
            Db.MySql("DELETE FROM blog WHERE idPost BETWEEN 91501 AND 91504");
            Db.MySql("INSERT INTO blog_categoria (idCategoria, descricaoCategoria, classe) VALUES (91501, 'Cat915 A', 'css-a'), (91502, 'Cat915 B', 'css-b')");
            // Dapper binds @longo to the 300-character string in the anonymous parameter object.
            Db.MySql(@"INSERT INTO blog (idPost, idUser, idCategoria, dataHora, titulo, post, flagPublicado) VALUES
                (91501, 1, 91501, '2099-01-01 10:00', 'Post915 um', 'Texto915 um', 'Y'),
                (91502, 1, 91502, '2099-01-03 10:00', 'Post915 dois', @longo, 'Y'),
                (91503, 1, 91501, '2099-01-02 10:00', 'Post915 tres', 'Texto915 achado', 'Y'),
                (91504, 1, 91501, '2099-01-04 10:00', 'Post915 rascunho', 'Texto915 achado', 'N')", new { longo = new string('x', 300) });
        }

        /// <summary>
        /// Ids keeps only the seeded ids, in response order, so other posts in the database don't
        /// affect the assertions.
        /// </summary>
        private static int[] Ids(JToken posts) => posts.Select(p => (int)p["idPost"]).Where(id => id >= 91501 && id <= 91504).ToArray();

        [Fact]
        public void ReadsTheNewestPublishedPostsAndTheOlderPage()
        {
            Insert();

            var posts = Api.Json(Api.Send(HttpMethod.Get, "Blog/Posts"));
            // Newest dataHora first: Jan 3, Jan 2, Jan 1. The draft 91504, though dated latest, is
            // not listed.
            Assert.Equal(new[] { 91502, 91503, 91501 }, posts.Take(3).Select(p => (int)p["idPost"]));
            // The description is cut to 240 characters and followed by "...", and a short text
            // such as 'Texto915 um' still gets the ellipsis.
            Assert.Equal(new string('x', 240) + "...", (string)posts[0]["descricao"]);
            Assert.Equal("Cat915 B", (string)posts[0]["categoria"]);
            Assert.Equal("css-b", (string)posts[0]["css"]);
            Assert.Equal("Texto915 um...", (string)posts[2]["descricao"]);

            // Only 91501, the seeded id below 91502, comes back. 91503 is dated earlier but has a
            // larger id, so it is not included.
            Assert.Equal(new[] { 91501 }, Ids(Api.Json(Api.Send(HttpMethod.Get, "Blog/Posts/91502"))));
        }

        [Fact]
        public void FiltersByCategoryOrSearchesEveryCategory()
        {
            Insert();

            Assert.Equal(new[] { 91503, 91501 }, Ids(Api.Json(Api.Send(HttpMethod.Post, "Blog/Posts", "{\"idCategoria\": 91501}"))));
            // The same id rule applies inside a category: below 91503 only 91501 remains.
            Assert.Equal(new[] { 91501 }, Ids(Api.Json(Api.Send(HttpMethod.Post, "Blog/Posts", "{\"idPost\": 91503, \"idCategoria\": 91501}"))));
            // A text search ignores the category: 91503 from category 91501 matches although 91502
            // is asked for, and the draft 91504 with the same text stays out.
            Assert.Equal(new[] { 91503 }, Ids(Api.Json(Api.Send(HttpMethod.Post, "Blog/Posts", "{\"idCategoria\": 91502, \"conteudo\": \"915 achado\"}"))));
            // The search text also matches titles, not just the body.
            Assert.Equal(new[] { 91502 }, Ids(Api.Json(Api.Send(HttpMethod.Post, "Blog/Posts", "{\"conteudo\": \"Post915 dois\"}"))));
        }
    }
}
