using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Anunciante
{
    public class AnuncianteTests
    {
        private static int IdOf(string nome) =>
            (int)Api.Json(Api.Send(HttpMethod.Get, "anunciante/getall")).Single(a => (string)a["nome"] == nome)["idAnunciante"];

        [Fact]
        public void CreatesAnAdvertiserWithItsAgenciesChangesAndDeletesIt()
        {
            Db.Sql("CYSATIX", "DELETE FROM AnuncianteConta WHERE IdAgencia IN (91771, 91772, 91773)");
            Db.Sql("CYSATIX", "DELETE FROM AnuncianteResponsavel WHERE IdEmpresa = 91771");
            Db.Sql("CYSATIX", "DELETE FROM Anunciante WHERE Anunciante LIKE 'Anunciante 917%'");
            Db.Sql("CYSATIX", "INSERT INTO Anunciante (Anunciante) VALUES ('Anunciante 917 B')");

            var created = Api.Post("anunciante/create", new { nome = "Anunciante 917 A", idsAgencia = new[] { "91772", "91771" } });
            Assert.Equal(200, (int)created["statusCode"]);
            Assert.Equal(400, (int)Api.Post("anunciante/create", new { nome = "Anunciante 917 A", idsAgencia = new[] { "91771" } })["statusCode"]);
            int id = IdOf("Anunciante 917 A");
            var details = Api.Post("anunciante/details", new { idAnunciante = id });
            Assert.Equal(new[] { "91771", "91772" }, details["result"]["idsAgencia"].Select(a => (string)a));

            var taken = Api.Post("anunciante/update", new { idAnunciante = id, nome = "Anunciante 917 B", idsAgencia = new[] { "91773" } });
            Assert.Equal("Já existe um anunciante com essa descrição", (string)taken["result"]);
            var updated = Api.Post("anunciante/update", new { idAnunciante = id, nome = "Anunciante 917 C", idsAgencia = new[] { "91773" } });
            Assert.Equal(200, (int)updated["statusCode"]);
            Assert.Equal(id, IdOf("Anunciante 917 C"));
            Assert.Equal(new[] { "91773" }, Api.Post("anunciante/details", new { idAnunciante = id })["result"]["idsAgencia"].Select(a => (string)a));

            Db.Sql("CYSATIX", "INSERT INTO AnuncianteResponsavel (IdAnunciante, IdEmpresa, IdUsuario, Veiculo) VALUES (@id, 91771, 91771, 0)", new { id });
            Assert.Equal(200, (int)Api.Json(Api.Send(HttpMethod.Post, "anunciante/delete", id.ToString()))["statusCode"]);
            Assert.DoesNotContain(Api.Json(Api.Send(HttpMethod.Get, "anunciante/getall")), a => (int)a["idAnunciante"] == id);
            Assert.Null(Api.Post("anunciante/details", new { idAnunciante = id })["result"]["idsAgencia"].ToObject<string[]>());
        }
    }
}
