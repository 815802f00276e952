/*
 * Checks the users endpoint against seeded MySQL users and AUTH profiles. The list answers a
 * user's trimmed name and profile description and leaves out the user with tipo_perfil 1.
 * UpdateProfile then moves a user to another profile, which a fresh list read confirms.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Users
{
    public class UsersTests
    {
        [Fact]
        public void ListsTheWebUsersWithTheirProfileAndChangesIt()
        {
            Db.MySql("DELETE FROM users WHERE Id IN (91721, 91722)");
            Db.MySql("INSERT INTO users (Id, login, nome, tipo_perfil) VALUES (91721, 'web@917.test', ' Web 917 ', 2), (91722, 'consumo@917.test', 'Consumo 917', 1)");
            // Link rows are deleted before the profiles they point to, and profiles are inserted
            // before the links.
            Db.Sql("AUTH", "DELETE FROM user_profile WHERE idUser IN (91721, 91722)");
            Db.Sql("AUTH", "DELETE FROM profile WHERE id IN (91721, 91722)");
            Db.Sql("AUTH", "INSERT INTO profile (id, idSystem, description) VALUES (91721, 1, 'Gestor 917'), (91722, 1, 'Leitor 917')");
            Db.Sql("AUTH", "INSERT INTO user_profile (idUser, idProfile) VALUES (91721, 91721), (91722, 91721)");

            var user = Api.Json(Api.Send(HttpMethod.Get, "users")).Single(u => (int)u["idUsername"] == 91721);
            // The name is seeded with spaces around it, so this checks that the list trims it.
            Assert.Equal("Web 917", (string)user["username"]);
            Assert.Equal("Gestor 917", (string)user["profile"]);
            // User 91722 is also linked to a profile, so its absence rests on its tipo_perfil
            // alone.
            Assert.DoesNotContain(Api.Json(Api.Send(HttpMethod.Get, "users")), u => (int)u["idUsername"] == 91722);

            var updated = Api.Json(Api.Send(HttpMethod.Post, "users/UpdateProfile", JToken.FromObject(new { idUsername = 91721, idProfile = 91722 }).ToString()));
            // The update answers its status inside the JSON body.
            Assert.Equal(200, (int)updated["statusCode"]);
            user = Api.Json(Api.Send(HttpMethod.Get, "users")).Single(u => (int)u["idUsername"] == 91721);
            Assert.Equal("Leitor 917", (string)user["profile"]);
        }
    }
}
