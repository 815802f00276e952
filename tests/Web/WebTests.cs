/*
 * Checks creating, updating and deleting a web member through the API. Post sends an object as
 * JSON and reads a boolean answer. Find reads the whole member list and picks the member with the
 * given cod_editor, or null if there is none.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Web
{
    public class WebTests
    {
        private static bool Post(string url, object body) => (bool)Api.Json(Api.Send(HttpMethod.Post, url, JToken.FromObject(body).ToString()));

        private static JToken Find(int codigo) => Api.Json(Api.Send(HttpMethod.Get, "web")).SingleOrDefault(w => (int)w["cod_editor"] == codigo);

        [Fact]
        public void CreatesUpdatesAndDeletesAWebMember()
        {
            // Removing the code first lets the first create succeed on every run.
            Db.MySql("DELETE FROM filiado_web WHERE cod_editor = 91798");

            Assert.True(Post("web/create", new { cod_editor = 91798, razao_social = "Portal 917", ativo = true }));
            Assert.Equal("Portal 917", (string)Find(91798)["razao_social"]);
            // A second create with a cod_editor that is already taken answers false.
            Assert.False(Post("web/create", new { cod_editor = 91798, razao_social = "Outro 917", ativo = true }));

            Assert.True(Post("web/update", new { cod_editor = 91798, razao_social = "Portal 917 novo", ativo = false }));
            Assert.False((bool)Find(91798)["ativo"]);
            Assert.Equal("Portal 917 novo", (string)Find(91798)["razao_social"]);

            // Delete takes the code from the route and is sent with an empty body.
            Assert.True(Post("web/delete/91798", new { }));
            Assert.Null(Find(91798));
        }
    }
}
