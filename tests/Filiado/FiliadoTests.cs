using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Filiado
{
    public class FiliadoTests
    {
        [Fact]
        public void ListsTheAgenciesAndVehiclesOfAdvertisersWithTheirAdvertisers()
        {
            Db.Sql("CYSATIX", "DELETE FROM AnuncianteConta WHERE IdAgencia = 91781");
            Db.Sql("CYSATIX", "DELETE FROM AnuncianteResponsavel WHERE IdEmpresa = 91782");
            Db.Sql("CYSATIX", "DELETE FROM Anunciante WHERE Anunciante LIKE 'Filiado 917%'");
            Db.Sql("CYSATIX", "INSERT INTO Anunciante (Anunciante) VALUES ('Filiado 917 A'), ('Filiado 917 B')");
            Db.Sql("CYSATIX", @"INSERT INTO AnuncianteConta (IdAnunciante, IdAgencia) SELECT IdAnunciante, 91781 FROM Anunciante WHERE Anunciante = 'Filiado 917 A';
                                INSERT INTO AnuncianteResponsavel (IdAnunciante, IdEmpresa, IdUsuario, Veiculo) SELECT IdAnunciante, 91782, 1, 1 FROM Anunciante WHERE Anunciante = 'Filiado 917 B'");
            Db.MySql("DELETE FROM filiado_consumo WHERE codFiliado = 91781");
            Db.MySql("DELETE FROM filiado_impresso WHERE codFiliado = 91782");
            Db.MySql("INSERT INTO filiado_consumo (codFiliado, nomeFiliado, status) VALUES (91781, 'Agencia F917', 'A')");
            Db.MySql("INSERT INTO filiado_impresso (codFiliado, nomeFiliado, status) VALUES (91782, 'Jornal F917', 'A')");

            var filiados = Api.Json(Api.Send(HttpMethod.Get, "filiado/anunciante/getall"));
            var agencia = filiados.Single(f => (int)f["idFiliado"] == 91781);
            Assert.Equal("Agencia F917", (string)agencia["nome"]);
            Assert.False((bool)agencia["veiculo"]);
            var jornal = filiados.Single(f => (int)f["idFiliado"] == 91782);
            Assert.Equal("Jornal F917", (string)jornal["nome"]);
            Assert.True((bool)jornal["veiculo"]);

            var deAgencia = Api.Post("filiado/anunciante/details", new { idFiliado = 91781, veiculo = false })["result"]["idsAnunciantes"];
            var deJornal = Api.Post("filiado/anunciante/details", new { idFiliado = 91782, veiculo = true })["result"]["idsAnunciantes"];
            var ids = Api.Json(Api.Send(HttpMethod.Get, "anunciante/getall")).Where(a => ((string)a["nome"]).StartsWith("Filiado 917")).OrderBy(a => (string)a["nome"]).Select(a => (string)a["idAnunciante"]).ToList();
            Assert.Equal(new[] { ids[0] }, deAgencia.Select(a => (string)a));
            Assert.Equal(new[] { ids[1] }, deJornal.Select(a => (string)a));
        }
    }
}
