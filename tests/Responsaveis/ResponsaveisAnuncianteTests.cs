/*
 * Checks the advertiser-responsibles endpoints: which advertisers an agency lists, and the
 * per-profile recipient lists saved for an advertiser. Users are sent with padded names and emails
 * and read back trimmed. Updating one profile's list replaces it without touching the other
 * profile's.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Responsaveis
{
    public class ResponsaveisAnuncianteTests
    {
        private static object User(int id) => new { idUsername = id, username = " Usuario " + id, email = id + "@917.test " };

        /// <summary>
        /// The null-conditional makes a reply without users yield null instead of throwing.
        /// </summary>
        private static string[] Users(int id, int perfil) =>
            Api.Post("responsaveis/anunciante/details", new { idAnunciante = id, idEmpresa = 91791, idPerfil = perfil })["result"]["users"]?.Select(u => (string)u["username"]).ToArray();

        [Fact]
        public void AnAgencySeesItsAdvertisersAndKeepsItsRecipientsApartFromTheVehicles()
        {
            Db.Sql("CYSATIX", "DELETE FROM AnuncianteConta WHERE IdAgencia = 91791");
            Db.Sql("CYSATIX", "DELETE FROM AnuncianteResponsavel WHERE IdEmpresa = 91791");
            Db.Sql("CYSATIX", "DELETE FROM Anunciante WHERE Anunciante LIKE 'Responsavel 917%'");
            Db.Sql("CYSATIX", "INSERT INTO Anunciante (Anunciante) VALUES ('Responsavel 917 A'), ('Responsavel 917 B')");
            Db.Sql("CYSATIX", "INSERT INTO AnuncianteConta (IdAnunciante, IdAgencia) SELECT IdAnunciante, 91791 FROM Anunciante WHERE Anunciante = 'Responsavel 917 A'");

            // The path ends with the profile. Profile 1 lists only the advertiser linked to the
            // agency, while profile 3 also lists the unlinked one.
            var daAgencia = Api.Json(Api.Send(HttpMethod.Get, "responsaveis/anunciante/getall/91791/1"));
            int id = (int)Assert.Single(daAgencia)["idAnunciante"];
            Assert.Equal("Responsavel 917 A", (string)daAgencia[0]["nome"]);
            var todos = Api.Json(Api.Send(HttpMethod.Get, "responsaveis/anunciante/getall/91791/3")).Select(a => (string)a["nome"]);
            Assert.Contains("Responsavel 917 B", todos);

            var agencia = Api.Post("responsaveis/anunciante/update", new { idAnunciante = id, idEmpresa = 91791, idPerfil = 1, users = new[] { User(91791), User(91792) } });
            Assert.Equal(200, (int)agencia["statusCode"]);
            Assert.Equal(200, (int)Api.Post("responsaveis/anunciante/update", new { idAnunciante = id, idEmpresa = 91791, idPerfil = 3, users = new[] { User(91793) } })["statusCode"]);
            Assert.Equal(new[] { "Usuario 91791", "Usuario 91792" }, Users(id, 1).OrderBy(u => u));
            Assert.Equal(new[] { "Usuario 91793" }, Users(id, 3));

            // Saving profile 1 again with one user replaces its list, and profile 3's list stays
            // as it was.
            Api.Post("responsaveis/anunciante/update", new { idAnunciante = id, idEmpresa = 91791, idPerfil = 1, users = new[] { User(91792) } });
            Assert.Equal(new[] { "Usuario 91792" }, Users(id, 1));
            Assert.Equal(new[] { "Usuario 91793" }, Users(id, 3));

            // a list that can't be saved whole keeps the recipients it would replace
            var semNome = Api.Post("responsaveis/anunciante/update", new { idAnunciante = id, idEmpresa = 91791, idPerfil = 1, users = new[] { User(91794), new { idUsername = 91795, username = (string)null, email = (string)null } } });
            // A user with a null name and email makes the whole update fail with this message, and
            // profile 1 still holds its previous user.
            Assert.Equal("Ocorreu um erro ao atualizar os responsáveis!", (string)semNome["result"]);
            Assert.Equal(new[] { "Usuario 91792" }, Users(id, 1));
        }
    }
}
