using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Area
{
    public class AreaTests
    {
        [Fact]
        public void CreatesListsAndUpdatesAnArea()
        {
            Db.Sql("AUTH", "DELETE FROM area WHERE uri LIKE '/area917%'");
            Db.Sql("AUTH", "DELETE FROM system WHERE id = 91751");
            Db.Sql("AUTH", "INSERT INTO system (id, description) VALUES (91751, 'Sistema A917')");

            Assert.Equal(200, (int)Api.Post("area/create", new { description = "Area 917", uri = "/area917" })["statusCode"]);
            var duplicate = Api.Post("area/create", new { description = "Area 917", uri = "/area917" });
            Assert.Equal(400, (int)duplicate["statusCode"]);
            Assert.Equal("Já existe uma área com essa URI", (string)duplicate["result"]);

            var area = Api.Get("area").Single(a => (string)a["uri"] == "/area917");
            Assert.Equal(1, (int)area["idSystem"]);

            var updated = Api.Post("area/update", new { idArea = (int)area["idMenuTopic"], idSystem = 91751, description = "Area 917 nova", uri = "/area917b" });
            Assert.Equal(200, (int)updated["statusCode"]);
            area = Api.Get("area").Single(a => (int)a["idMenuTopic"] == (int)area["idMenuTopic"]);
            Assert.Equal("Sistema A917", (string)area["system"]);
            Assert.Equal("/area917b", (string)area["uri"]);
        }

        [Fact]
        public void ShowsTheProfilesOfEachTopicAndTakesTopicsOut()
        {
            Db.Sql("AUTH", "DELETE FROM menu_topics WHERE idArea IN (91752, 91753)");
            Db.Sql("AUTH", "DELETE FROM profile_area WHERE idProfile = 91752");
            Db.Sql("AUTH", "DELETE FROM area WHERE id IN (91752, 91753)");
            Db.Sql("AUTH", "DELETE FROM profile WHERE id = 91752");
            Db.Sql("AUTH", "INSERT INTO area (id, idSystem, description, uri) VALUES (91752, 1, 'Pai 917', '/pai917'), (91753, 1, 'Filho 917', '/filho917')");
            Db.Sql("AUTH", "INSERT INTO menu_topics (id, idArea, idParent) VALUES (91752, 91752, NULL), (91753, 91753, 91752)");
            Db.Sql("AUTH", "INSERT INTO profile (id, idSystem, description) VALUES (91752, 1, 'Perfil A917')");
            Db.Sql("AUTH", "INSERT INTO profile_area (idProfile, idArea) VALUES (91752, 91752), (91752, 91753)");

            var parent = Api.Get("area/profiles").Single(t => (int)t["idMenuTopic"] == 91752);
            Assert.Equal("Perfil A917", (string)Assert.Single(parent["profiles"])["description"]);
            var child = Assert.Single(parent["children"]);
            Assert.Equal("Filho 917", (string)child["description"]);
            Assert.Equal("Perfil A917", (string)Assert.Single(child["profiles"])["description"]);

            Assert.Equal(200, (int)Api.Post("area/deletearea/91753/91752", new { })["statusCode"]);
            Assert.Empty(Api.Get("area/profiles").Single(t => (int)t["idMenuTopic"] == 91752)["children"]);
            Assert.Contains(Api.Get("area/profiles"), t => (int)t["idMenuTopic"] == 91753);

            Assert.Equal(200, (int)Api.Post("area/delete/91753", new { })["statusCode"]);
            Assert.DoesNotContain(Api.Get("area/profiles"), t => (int)t["idMenuTopic"] == 91753);
            Assert.Contains(Api.Get("area"), a => (int)a["idMenuTopic"] == 91753);
        }
    }
}
