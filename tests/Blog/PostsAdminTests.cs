/*
 * Exercises the blog admin endpoints against MySQL. It lists every post including drafts, reads
 * one with its content, and saves, edits and publishes a new post. Insert runs first in each test
 * and reseeds a fixed author, a category, one published post and one draft.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Blog
{
    public class PostsAdminTests
    {
        private static void Insert()
        {
            Db.MySql("DELETE FROM users WHERE Id = 91501");
            Db.MySql("DELETE FROM blog_categoria WHERE idCategoria = 91505");
            // The LIKE clause removes posts left by earlier runs of the save test, whose ids are
            // assigned by the server and so can't be listed.
            Db.MySql("DELETE FROM blog WHERE idPost IN (91505, 91506) OR titulo LIKE 'Admin915%'");
            Db.MySql("INSERT INTO users (Id, login, nome) VALUES (91501, 'autor915', 'Autor915')");
            Db.MySql("INSERT INTO blog_categoria (idCategoria, descricaoCategoria, classe) VALUES (91505, 'Cat915 Admin', 'css-admin')");
            Db.MySql(@"INSERT INTO blog (idPost, idUser, idCategoria, dataHora, titulo, post, flagPublicado) VALUES
                (91505, 91501, 91505, '2098-01-01', 'Pub915', 'Conteudo915 pub', 'Y'), (91506, 91501, 91505, '2098-01-02', 'Rasc915', 'Conteudo915 rasc', 'N')");
        }

        [Fact]
        public void ListsEveryPostAndReadsOneWithItsContent()
        {
            Insert();

            var posts = Api.Json(Api.Send(HttpMethod.Get, "Blog/PostsAdmin")).Where(p => (string)p["autor"] == "Autor915").ToList();
            // The draft is listed along with the published post, newest date first. flagPublicado
            // 'N' and 'Y' come back as status False and True.
            Assert.Equal(new[] { "Rasc915:False", "Pub915:True" }, posts.Select(p => p["titulo"] + ":" + p["status"]));

            var post = Api.Json(Api.Send(HttpMethod.Get, "Blog/PostsAdmin/91505"));
            Assert.Equal("Conteudo915 pub", (string)post["conteudo"]);
            Assert.Equal("Cat915 Admin", (string)post["categoria"]);
            // The post's author comes back as the user id in idAutor, and its category as the
            // category's description.
            Assert.Equal(91501, (int)post["idAutor"]);
        }

        [Fact]
        public void SavesANewPostEditsItAndPublishesIt()
        {
            Insert();

            // IdPost 0 asks for an insert. The answer is the saved post with its new id, and a new
            // post starts unpublished.
            var novo = Api.Json(Api.Send(HttpMethod.Post, "Blog/PostAdmin/InsertOrUpdate",
                "{\"IdPost\": 0, \"IdAutor\": 91501, \"IdCategoria\": 91505, \"Titulo\": \"Admin915 novo\", \"Conteudo\": \"Primeiro\"}"));
            int id = (int)novo["idPost"];
            Assert.True(id > 0);
            Assert.Equal("Primeiro", (string)novo["conteudo"]);
            Assert.False((bool)novo["status"]);

            // Sending the id returned above updates that row in place, so the id stays the same.
            var editado = Api.Json(Api.Send(HttpMethod.Post, "Blog/PostAdmin/InsertOrUpdate",
                "{\"IdPost\": " + id + ", \"IdAutor\": 91501, \"IdCategoria\": 91505, \"Titulo\": \"Admin915 editado\", \"Conteudo\": \"Segundo\"}"));
            Assert.Equal(id, (int)editado["idPost"]);
            Assert.Equal("Segundo", (string)editado["conteudo"]);

            Assert.True((bool)Api.Json(Api.Send(HttpMethod.Post, "Blog/PostAdmin/UpdateStatus", "{\"IdPost\": " + id + ", \"Status\": true}")));
            Assert.True((bool)Api.Json(Api.Send(HttpMethod.Get, "Blog/PostsAdmin/" + id))["status"]);
            // Once published, the post shows up in the public category listing of Blog/Posts.
            Assert.Contains(Api.Json(Api.Send(HttpMethod.Post, "Blog/Posts", "{\"idCategoria\": 91505}")), p => (int)p["idPost"] == id);

            // Status false unpublishes it again; this response itself is not checked.
            Api.Send(HttpMethod.Post, "Blog/PostAdmin/UpdateStatus", "{\"IdPost\": " + id + ", \"Status\": false}");
            Assert.False((bool)Api.Json(Api.Send(HttpMethod.Get, "Blog/PostsAdmin/" + id))["status"]);
        }
    }
}
