using Dapper;
using Newtonsoft.Json.Linq;
using Repository;
using System;
using System.Linq;
using System.Net.Http;
using System.Web;
using Xunit;

namespace Tests.Account
{
    public class AccountTests : IDisposable
    {
        // Users 91701-91703 of companies 91701 (consumo, active), 91702 (consumo, inactive) and 91703 (impresso).
        private static void Seed()
        {
            Db.MySql("DELETE FROM users WHERE Id IN (91701, 91702, 91703) OR login LIKE '%@917.test'");
            Db.MySql("DELETE FROM users_filiados WHERE codFiliado IN (91701, 91702, 91703)");
            Db.MySql("DELETE FROM filiado_consumo WHERE codFiliado IN (91701, 91702)");
            Db.MySql("DELETE FROM filiado_impresso WHERE codFiliado = 91703");
            Db.MySql("DELETE FROM tipo_contribuicao WHERE codContribuicao = 91701");
            Db.MySql("DELETE FROM perfil_consumo WHERE codPerfilConsumo = 91701");
            Db.MySql("INSERT IGNORE INTO perfil (Id, ds_perfil) VALUES (1, 'Consumo'), (3, 'Impresso')");
            Db.MySql("INSERT IGNORE INTO tipo_contribuicao (codContribuicao, dsContribuicao) VALUES (3, 'Nacional')");
            Db.MySql("INSERT INTO tipo_contribuicao (codContribuicao, dsContribuicao) VALUES (91701, 'Regional')");
            Db.MySql("INSERT INTO perfil_consumo (codPerfilConsumo, descricaoConsumo) VALUES (91701, 'Anunciante')");
            Db.MySql(@"INSERT INTO filiado_consumo (codFiliado, nomeFiliado, catContribuicao, codPerfilConsumo, estado1, estado2, estado3, status)
                       VALUES (91701, 'Agencia Ativa', 91701, 91701, 35, 33, 31, 'A'), (91702, 'Agencia Inativa', 3, 91701, 35, 33, 31, 'I')");
            Db.MySql("INSERT INTO filiado_impresso (codFiliado, nomeFiliado, status) VALUES (91703, 'Jornal Ativo', 'A')");
            Db.MySql(@"INSERT INTO users (Id, login, nome, senha, tipo_perfil, perfilDegustacao, dataCadastro)
                       VALUES (91701, 'ativo@917.test', 'Ativo', 's3nha', 1, 'Y', '2020-01-02'),
                              (91702, 'inativo@917.test', 'Inativo', 's3nha', 1, 'N', '2020-01-02'),
                              (91703, 'jornal@917.test', 'Jornal', 's3nha', 3, 'N', '2020-01-02')");
            Db.MySql("INSERT INTO users_filiados (codFiliado, codUser) VALUES (91701, 91701), (91702, 91702), (91703, 91703)");
            Db.Sql("AUTH", "DELETE FROM user_profile WHERE idUser IN (91701, 91702, 91703) OR idProfile = 91701");
            Db.Sql("AUTH", "DELETE FROM profile_area WHERE idProfile = 91701");
            Db.Sql("AUTH", "DELETE FROM area WHERE id IN (91701, 91702)");
            Db.Sql("AUTH", "INSERT INTO area (id, idSystem, description, uri) VALUES (91701, 1, 'Relatorios', '/relatorios'), (91702, 1, 'Vendas', '/vendas')");
            Db.Sql("AUTH", "INSERT INTO profile_area (idProfile, idArea) VALUES (91701, 91701), (91701, 91702)");
            Db.Sql("AUTH", "INSERT INTO user_profile (idUser, idProfile) VALUES (91701, 91701), (91703, 91701)");
        }

        private static string Chave(string login)
        {
            using (var connection = BaseRepository.ConnectionMySQL())
                return connection.ExecuteScalar<string>("SELECT chave FROM users WHERE login = @login", new { login });
        }

        private static int MenuProfiles(int idUser)
        {
            using (var connection = BaseRepository.ConnectionSQL("AUTH"))
                return connection.ExecuteScalar<int>("SELECT COUNT(*) FROM user_profile WHERE idUser = @idUser", new { idUser });
        }

        // The links in the mails are built from the request's host, which only a web host gives. Building one
        // puts the web configuration in place, so the app's own settings are put back.
        public void Dispose() => HttpContext.Current = null;

        [Fact]
        public void LogsInAndLoadsTheSession()
        {
            Seed();

            var user = Api.Post("account/login", new { email = "ativo@917.test", password = "s3nha" });
            Assert.Equal(91701, (int)user["idUsername"]);
            Assert.Equal(91701, (int)user["idCompany"]);
            Assert.True((bool)user["isTrial"]);
            Assert.NotNull((string)Api.Json(Api.Send(HttpMethod.Get, "account/users/91701/1"))[0]["lastAccess"]);

            var info = Api.Post("account/info", user);
            Assert.Equal(200, (int)info["statusCode"]);
            Assert.Equal("Agencia Ativa", (string)info["result"]["company"]);
            Assert.Equal("Regional", (string)info["result"]["access"]);
            Assert.Equal("Anunciante", (string)info["result"]["profileAccess"]);
            Assert.Equal("35,33,31", (string)info["result"]["companyPermissions"]);
            Assert.Equal("/relatorios,/vendas", (string)info["result"]["permissions"]);

            Assert.NotEqual(Api.Body(Api.Send(HttpMethod.Get, "account/token")), Api.Body(Api.Send(HttpMethod.Get, "account/token")));
        }

        [Fact]
        public void AWrongPasswordOrAnInactiveCompanyIsRefused()
        {
            Seed();

            Assert.Equal(JTokenType.Null, Api.Post("account/login", new { email = "ativo@917.test", password = "outra" }).Type);
            Assert.Equal(JTokenType.Null, Api.Post("account/login", new { email = "inativo@917.test", password = "s3nha" }).Type);
            Assert.Equal(91703, (int)Api.Post("account/login", new { email = "jornal@917.test", password = "s3nha" })["idUsername"]);
        }

        [Fact]
        public void TheStatesOfANationalCompanyAreDroppedAndTheMenuKept()
        {
            Seed();
            Db.MySql("UPDATE filiado_consumo SET catContribuicao = 3, status = 'A' WHERE codFiliado = 91702");

            var info = Api.Post("account/info", new { idUsername = 91701, idCompany = 91702, idProfile = 1 })["result"];
            Assert.Equal(JTokenType.Null, info["companyPermissions"].Type);
            Assert.Equal("/relatorios,/vendas", (string)info["permissions"]);

            var inactive = Api.Post("account/info", new { idUsername = 91701, idCompany = 91702, idProfile = 3 });
            Assert.Equal(400, (int)inactive["statusCode"]);
        }

        [Fact]
        public void ResetsAPasswordThroughTheMailedLinkAndChangesIt()
        {
            Seed();
            Api.AsIfHosted();

            var sent = Api.Post("account/forgot", new { email = "ativo@917.test" });
            Assert.True((bool)sent["resultado"]);
            var token = Chave("ativo@917.test");
            var mail = Mail.Find(token);
            Assert.Equal("Esqueci minha senha", mail.Subject);
            Assert.Equal("ativo@917.test", mail.To.Mailboxes.Single().Address);
            Assert.Contains("https://local.portal.example/#/account/reset/" + token, mail.TextBody);

            Assert.True((bool)Api.Post("account/" + token, new { email = "ativo@917.test", password = "nova" }));
            Assert.False((bool)Api.Post("account/" + token, new { email = "ativo@917.test", password = "outra" }));
            Assert.Equal(91701, (int)Api.Post("account/login", new { email = "ativo@917.test", password = "nova" })["idUsername"]);

            var wrong = Api.Post("account/changepassword", new { email = "ativo@917.test", password = "s3nha", newPassword = "x" });
            Assert.Equal("false", (string)wrong["resultado"]);
            var changed = Api.Post("account/changepassword", new { email = "ativo@917.test", password = "nova", newPassword = "outra" });
            Assert.Equal("true", (string)changed["resultado"]);
            Assert.Equal(91701, (int)Api.Post("account/login", new { email = "ativo@917.test", password = "outra" })["idUsername"]);

            var unknown = Api.Post("account/forgot", new { email = "ninguem@917.test" });
            Assert.False((bool)unknown["resultado"]);
        }

        [Fact]
        public void CreatesEditsAndDeletesAUser()
        {
            Seed();
            Api.AsIfHosted();
            Db.Sql("CYSATIX", "DELETE FROM [dbo].[AnuncianteResponsavel] WHERE IdEmpresa = 91701");

            var created = Api.Post("account/create", new { email = "novo@917.test", username = "Novo", idProfile = 1, idCompany = 91701, isTrial = true });
            Assert.Equal(200, (int)created["statusCode"]);
            Assert.Equal("Bem vindo ao Portal Exemplo", Mail.Find(Chave("novo@917.test")).Subject);
            Assert.Equal(400, (int)Api.Post("account/create", new { email = "novo@917.test", username = "Outro", idProfile = 1, idCompany = 91701 })["statusCode"]);

            var found = Api.Json(Api.Send(HttpMethod.Get, "account/find/novo@917.test"));
            int id = (int)found["idUsername"];
            Assert.Equal(91701, (int)found["idCompany"]);
            Assert.Equal(new[] { "Ativo", "Novo" }, Api.Json(Api.Send(HttpMethod.Get, "account/users/91701/1")).Select(u => (string)u["username"]));

            Assert.True((bool)Api.Post("account/edit", new { email = "novo@917.test", password = "editada" }));
            Assert.True((bool)Api.Post("account/login", new { email = "novo@917.test", password = "editada" })["isTrial"]);

            Assert.True((bool)Api.Json(Api.Send(HttpMethod.Get, $"account/users/responsavelMenu/{id}/20/true")));
            Assert.True((bool)Api.Json(Api.Send(HttpMethod.Get, $"account/users/responsavelMenu/{id}/21/true")));
            Assert.True((bool)Api.Json(Api.Send(HttpMethod.Get, $"account/users/responsavelMenu/{id}/21/false")));
            Assert.Equal(1, MenuProfiles(id));
            Db.Sql("CYSATIX", "INSERT INTO [dbo].[AnuncianteResponsavel] (IdAnunciante, IdEmpresa, IdUsuario, Nome, Email, Veiculo) VALUES (91701, 91701, @id, 'Novo', 'novo@917.test', 0)", new { id });

            Assert.True((bool)Api.Post("account/delete/" + id, new { }));
            Assert.Equal(JTokenType.Null, Api.Json(Api.Send(HttpMethod.Get, "account/find/novo@917.test")).Type);
            Assert.Equal(0, MenuProfiles(id));
            using (var cysatix = BaseRepository.ConnectionSQL("CYSATIX"))
                Assert.Equal(0, cysatix.ExecuteScalar<int>("SELECT COUNT(*) FROM AnuncianteResponsavel WHERE IdUsuario = @id", new { id }));
        }
    }
}
