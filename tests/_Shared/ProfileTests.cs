/*
 * Runs profile operations through the API: create, update and delete against the AUTH database,
 * linking a profile to an area, and the MySQL portal profile list. Api.Post answers with a body
 * whose statusCode field carries the outcome, so assertions read that field rather than the HTTP
 * status.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests._Shared
{
    public class ProfileTests
    {
        [Fact]
        public void CreatesUpdatesAndDeletesAProfile()
        {
            // Leftovers are cleared by description prefix because the create call assigns the id;
            // the system the profile belongs to is then seeded.
            Db.Sql("AUTH", "DELETE FROM profile WHERE description LIKE 'Perfil P917%'");
            Db.Sql("AUTH", "DELETE FROM system WHERE id = 91761");
            Db.Sql("AUTH", "INSERT INTO system (id, description) VALUES (91761, 'Sistema P917')");

            Assert.Equal(200, (int)Api.Post("profile/create", new { idSystem = 91761, description = "Perfil P917" })["statusCode"]);
            // Posting the same description for the same system again is expected to be refused
            // with 400.
            Assert.Equal(400, (int)Api.Post("profile/create", new { idSystem = 91761, description = "Perfil P917" })["statusCode"]);
            var profile = Api.Get("profile/getall").Single(p => (string)p["description"] == "Perfil P917");
            // getall reports the system's description, not its id.
            Assert.Equal("Sistema P917", (string)profile["system"]);
            int id = (int)profile["idProfile"];

            var updated = Api.Post("profile/update", new { idProfile = id, idSystem = 91761, description = "Perfil P917 novo" });
            Assert.Equal(200, (int)updated["statusCode"]);
            Assert.Equal("Perfil P917 novo", (string)Api.Get("profile/getall").Single(p => (int)p["idProfile"] == id)["description"]);

            Assert.Equal(200, (int)Api.Post("profile/delete/?idProfile=" + id, new { })["statusCode"]);
            Assert.DoesNotContain(Api.Get("profile/getall"), p => (int)p["idProfile"] == id);
        }

        [Fact]
        public void LinksAProfileToAnAreaOnce()
        {
            // Profile 91762 and topic 91763 aren't inserted; only existing links for the profile
            // are cleared, so the first link succeeds.
            Db.Sql("AUTH", "DELETE FROM profile_area WHERE idProfile = 91762");

            Assert.Equal(200, (int)Api.Post("profile/profilearea", new { idParent = 91762, idMenuTopic = 91763 })["statusCode"]);
            var again = Api.Post("profile/profilearea", new { idParent = 91762, idMenuTopic = 91763 });
            Assert.Equal(400, (int)again["statusCode"]);
            Assert.Equal("Já existe uma associação para perfil", (string)again["result"]);

            // Removing the link by path frees the pair, so linking it again is accepted.
            Assert.Equal(200, (int)Api.Post("profile/deleteassoc/91762/91763", new { })["statusCode"]);
            Assert.Equal(200, (int)Api.Post("profile/profilearea", new { idParent = 91762, idMenuTopic = 91763 })["statusCode"]);
        }

        [Fact]
        public void ListsThePortalProfiles()
        {
            Db.MySql("DELETE FROM perfil WHERE Id = 91764");
            Db.MySql("INSERT INTO perfil (Id, ds_perfil) VALUES (91764, 'Perfil M917')");

            // The portal list maps perfil.Id to key and ds_perfil to value.
            Assert.Equal("Perfil M917", (string)Api.Get("profile").Single(p => (int)p["key"] == 91764)["value"]);
        }
    }
}
