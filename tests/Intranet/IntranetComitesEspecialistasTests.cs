/*
 * Drives the specialist-committee route through a save, an update, a list and a delete, tagging
 * each row with a " 921" suffix so the cleanup SQL and the list filter touch only this test's
 * rows.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Intranet
{
    public class IntranetComitesEspecialistasTests
    {
        private const string Route = "intranet/institucional/comitesEspecialistas";

        /// <summary>
        /// Single() later depends on this suffix filter, so exactly one tagged committee must exist
        /// after the update.
        /// </summary>
        private static JToken[] Comites() => Api.Json(Api.Send(HttpMethod.Get, Route)).Where(c => ((string)c["comite"]).EndsWith(" 921")).ToArray();

        [Fact]
        public void SavesUpdatesListsAndDeletesACommittee()
        {
            Db.MySql("DELETE FROM intranet_comites_especialistas WHERE comite LIKE '% 921'");

            var saved = Api.Json(Api.Send(HttpMethod.Post, Route, JToken.FromObject(new
            { Presidente = "Ana", Agencia = "Agência 921", Comite = "Mídia 921", DescricaoComite = "Descrição", DefinicaoComite = "Definição" }).ToString()));
            Assert.True((long)saved["id"] > 0);

            saved["presidente"] = "Bia";
            // Reposting the answered object with its id must update in place, because a second row
            // would break Single().
            Api.Send(HttpMethod.Post, Route, saved.ToString());
            var comite = Comites().Single();
            Assert.Equal(new[] { (string)saved["id"], "Bia", "Definição" }, new[] { (string)comite["id"], (string)comite["presidente"], (string)comite["definicaoComite"] });

            // Deletion is a POST to the route plus the id, with no body.
            Api.Send(HttpMethod.Post, Route + "/" + saved["id"]);
            Assert.Empty(Comites());
        }
    }
}
