using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Spa
{
    public class UsuarioTests
    {
        private static string[] Nomes(JToken list) => list.Select(u => (string)u["nome"]).Where(n => n.EndsWith(" 920")).ToArray();

        [Fact]
        public void ListsReadsAndLooksUpTheSpaUsers()
        {
            SpaData.Seed();
            Db.Sql("SPA", "DELETE FROM Cores WHERE HEX = '#920009'; INSERT INTO Cores VALUES ('#920009')");

            var usuarios = Api.Get("usuario/");
            Assert.Equal(new[] { "Ana 920", "Bia 920" }, Nomes(usuarios));
            Assert.Equal("920A", (string)usuarios.First(u => (string)u["nome"] == "Ana 920")["rg"]);
            var ana = Api.Get("usuario/92001");
            Assert.Equal("ana920@member-org.example", (string)ana["email"]);
            Assert.True((bool)ana["usuarioConfig"]["elaborar"]);
            Assert.False((bool)ana["usuarioConfig"]["aprovar"]);
            Assert.Equal(JTokenType.Null, Api.Get("usuario/92003").Type);

            Assert.Equal("Bia 920", (string)Api.Get("gerente/")["nome"]);
            Assert.Equal(new[] { "Caio 920" }, Nomes(Api.Get("usuario/novo")));
            Assert.Contains("#920002", Api.Get("usuario/cor/").Select(c => (string)c));
            Assert.Contains("#920009", Api.Get("cor/").Select(c => (string)c));
        }

        [Fact]
        public void SavesUpdatesAndDeletesTheSettings()
        {
            SpaData.Seed();

            Api.Send(HttpMethod.Post, "usuario/save/", "{'idUsuario':92003,'usuarioConfig':{'idUsuarioConfig':0,'cor':'#920003','agendar':true}}");
            var config = Api.Get("usuario/92003")["usuarioConfig"];
            Assert.Equal("#920003", (string)config["cor"]);
            Assert.True((bool)config["agendar"]);
            Assert.False((bool)config["elaborar"]);

            Api.Send(HttpMethod.Post, "usuario/save/", $"{{'idUsuario':92003,'usuarioConfig':{{'idUsuarioConfig':{config["idUsuarioConfig"]},'cor':'#920004','elaborar':true}}}}");
            Assert.Single(Api.Get("usuario/").Where(u => (int)u["idUsuario"] == 92003));
            config = Api.Get("usuario/92003")["usuarioConfig"];
            Assert.Equal("#920004", (string)config["cor"]);
            Assert.False((bool)config["agendar"]);

            Api.Send(HttpMethod.Post, $"usuario/delete/{config["idUsuarioConfig"]}");
            Assert.Equal(JTokenType.Null, Api.Get("usuario/92003").Type);
        }

        [Fact]
        public void ListsTheAuditorsTheCallerMaySchedule()
        {
            SpaData.Seed();
            Db.Sql("SPA", "INSERT INTO UsuarioConfig (IdUsuario, Cor, Agendar, Elaborar, Aprovar, Manutencao) VALUES (92003, '#920003', 1, 0, 0, 0)");

            Assert.Equal(new[] { "Bia 920" }, Nomes(Api.Get("auditor/92002/false")));
            Assert.Equal(new[] { "Ana 920", "Bia 920" }, Nomes(Api.Get("auditor/92003/true")));
        }
    }
}
