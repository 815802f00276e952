/*
 * Checks the menu built for a profile and the topic tree: creating a topic under a parent,
 * rejecting a duplicate, moving the topic to the top level, and the full menu that ignores
 * profiles.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Menu
{
    public class MenuTests
    {
        // Profile 91711 sees areas 91711 (a topic at the top) and 91712 (no topic yet); area 91713 is in no profile.
        private static void Seed()
        {
            // Topics, profile links, areas and the profile are cleared in that order and then
            // recreated, so the seed can run again.
            Db.Sql("AUTH", "DELETE FROM menu_topics WHERE idArea IN (91711, 91712, 91713)");
            Db.Sql("AUTH", "DELETE FROM profile_area WHERE idProfile = 91711");
            Db.Sql("AUTH", "DELETE FROM area WHERE id IN (91711, 91712, 91713)");
            Db.Sql("AUTH", "DELETE FROM profile WHERE id = 91711");
            Db.Sql("AUTH", "INSERT INTO profile (id, idSystem, description) VALUES (91711, 1, 'Perfil 917')");
            Db.Sql("AUTH", "INSERT INTO area (id, idSystem, description, uri) VALUES (91711, 1, 'Cadastros 917', '/cadastros'), (91712, 1, 'Usuarios 917', '/usuarios'), (91713, 1, 'Outra 917', '/outra')");
            Db.Sql("AUTH", "INSERT INTO profile_area (idProfile, idArea) VALUES (91711, 91711), (91711, 91712)");
            // Topic 91713 hangs under 91711, but its area belongs to no profile, so only the full
            // menu shows it.
            Db.Sql("AUTH", "INSERT INTO menu_topics (id, idArea, idParent) VALUES (91711, 91711, NULL), (91713, 91713, 91711)");
        }

        [Fact]
        public void BuildsTheMenuOfAProfileAndPlacesItsTopics()
        {
            Seed();

            var created = Api.Post("menu/createtopic", new { idMenuTopic = 91712, idParent = 91711 });
            Assert.Equal(200, (int)created["statusCode"]);
            // Creating the same topic again answers 400.
            Assert.Equal(400, (int)Api.Post("menu/createtopic", new { idMenuTopic = 91712, idParent = 91711 })["statusCode"]);

            var menu = Api.Get("menu/91711");
            // The profile menu has one top entry. Topic 91713's area is outside the profile, so
            // Cadastros shows only the new child.
            var top = Assert.Single(menu);
            Assert.Equal("/cadastros", (string)top["uri"]);
            var child = Assert.Single(top["children"]);
            Assert.Equal("Usuarios 917", (string)child["description"]);

            // A parent of 0 moves the topic to the top level, which gives two top entries.
            Assert.Equal(200, (int)Api.Post("menu/updatetopic", new { idMenuTopic = 91712, idParent = 0 })["statusCode"]);
            Assert.Equal(new[] { "Cadastros 917", "Usuarios 917" }, Api.Get("menu/91711").Select(t => (string)t["description"]));

            var all = Api.Get("menu").Single(t => (string)t["description"] == "Cadastros 917");
            // In the full menu, Cadastros now keeps only topic 91713.
            Assert.Equal("Outra 917", (string)Assert.Single(all["children"])["description"]);
        }
    }
}
