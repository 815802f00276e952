/*
 * Seeds a state, a city and four member rows in MySQL, then checks the agencies list. Only active
 * rows of consumption profile 1 are expected, ordered by name, with the state and city names
 * joined in.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests._Shared
{
    public class AgenciasTests
    {
        [Fact]
        public void ListsTheActiveMemberAgenciesWithTheirCityAndState()
        {
            Db.MySql("DELETE FROM geo_uf_cods WHERE cod_uf = 8");
            Db.MySql("DELETE FROM geo_lat_long_city_br WHERE id = 90905");
            Db.MySql("DELETE FROM filiado_consumo WHERE codFiliado IN (90901, 90902, 90903, 90904)");
            Db.MySql("INSERT INTO geo_uf_cods (cod_uf, estado, uf) VALUES (8, 'Estado909', 'EN')");
            Db.MySql("INSERT INTO geo_lat_long_city_br (id, cod_uf, cod_municipio, municipio) VALUES (90905, 8, 90905, 'Municipio909')");
            Db.MySql(@"INSERT INTO filiado_consumo (codFiliado, nomeFiliado, site, codPerfilConsumo, codUf, codCidade, status) VALUES
                (90902, 'Agencia909 B', 'b.example', 1, 8, 90905, 'A'), (90901, 'Agencia909 A', 'a.example', 1, 8, 90905, 'A'),
                (90903, 'Anunciante909', 'c.example', 2, 8, 90905, 'A'), (90904, 'Inativa909', 'd.example', 1, 8, 90905, 'I')");

            // The endpoint returns every agency in the table, so the ids seeded here bound the
            // slice under test.
            var agencias = Api.Json(Api.Send(HttpMethod.Get, "_Shared/Agencias"))
                .Where(a => (int)a["id"] >= 90901 && (int)a["id"] <= 90904).ToList();

            // 90903 has profile 2 and 90904 has status 'I', so only two agencies remain; B is
            // inserted before A, so the A-then-B order must come from the endpoint.
            Assert.Equal(new[] { "Agencia909 A", "Agencia909 B" }, agencias.Select(a => (string)a["agencia"]));
            Assert.Equal("Estado909 - EN", (string)agencias[0]["estado"]);
            Assert.Equal("Municipio909", (string)agencias[0]["cidade"]);
            Assert.Equal("a.example", (string)agencias[0]["website"]);
        }
    }
}
