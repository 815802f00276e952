/*
 * Covers the board endpoints: the presidency, whose saved record GET presidencia answers and
 * relacaoDePresidentes lists with earlier ones, and two member lists that share one save, list and
 * delete flow. Rows are tagged by a vigência starting with 9921 or a name ending in " 921".
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Intranet
{
    public class IntranetConselhoDiretorTests
    {
        private const string Route = "intranet/institucional/conselhoDiretor/";

        [Fact]
        public void SavesThePresidencyOnceAndThenUpdatesIt()
        {
            Db.MySql("DELETE FROM intranet_conselho_diretor_presidente WHERE vigencia LIKE '9921%'");
            // An older tagged presidency is seeded, so the relation must list two rows in a set
            // order.
            Db.MySql("INSERT INTO intranet_conselho_diretor_presidente (presidente_nome, vigencia) VALUES ('Antigo 921', '9921-9922')");

            var saved = Api.Post(Route + "presidencia", new { PresidenteNome = "Ana 921", PresidenteEmail = "ana@921.test", Vice1Nome = "Bia", Vice2Nome = "Caio", Vigencia = "9921-9923" });
            Assert.True((int)saved["id"] > 0);
            saved["presidenteNome"] = "Ana Maria 921";
            // Posting again with the answered id updates the record, and GET presidencia below
            // still returns the same id.
            Api.Post(Route + "presidencia", saved);

            var atual = Api.Get(Route + "presidencia");
            Assert.Equal(new[] { (string)saved["id"], "Ana Maria 921", "Caio", "9921-9923" },
                new[] { (string)atual["id"], (string)atual["presidenteNome"], (string)atual["vice2Nome"], (string)atual["vigencia"] });
            var presidentes = Api.Get("intranet/institucional/relacaoDePresidentes").Where(p => ((string)p["vigencia"]).StartsWith("9921"));
            // The row saved here must come before the seeded one.
            Assert.Equal(new[] { "Ana Maria 921", "Antigo 921" }, presidentes.Select(p => (string)p["presidenteNome"]));
        }

        [Fact]
        public void SavesListsAndDeletesTheAgencyAndVehicleMembers()
        {
            Db.MySql("DELETE FROM intranet_conselho_diretor_agencias_anunciantes WHERE nome LIKE '% 921'");
            Db.MySql("DELETE FROM intranet_conselho_diretor_veiculos WHERE nome LIKE '% 921'");

            // Each pair holds the list's route segment and the name of the field only that list
            // has, which is why the body is a JObject built by key.
            foreach (var (lista, campo) in new[] { ("agenciasAnunciantes", "agenciaAnunciante"), ("veiculos", "veiculo") })
            {
                var saved = Api.Post(Route + lista, new JObject { ["nome"] = "Davi 921", [campo] = "Casa 921", ["email"] = "davi@921.test" });
                Assert.True((long)saved["id"] > 0);
                saved[campo] = "Outra Casa 921";
                Api.Post(Route + lista, saved);

                var membro = Api.Get(Route + lista).Single(m => (string)m["nome"] == "Davi 921");
                Assert.Equal(new[] { (string)saved["id"], "Outra Casa 921" }, new[] { (string)membro["id"], (string)membro[campo] });

                // Deleting posts to the list route plus the id, and afterwards no member with that
                // name may remain.
                Api.Send(HttpMethod.Post, Route + lista + "/" + saved["id"]);
                Assert.DoesNotContain(Api.Get(Route + lista), m => (string)m["nome"] == "Davi 921");
            }
        }
    }
}
