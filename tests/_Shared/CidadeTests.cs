/*
 * Seeds a state and three cities in MySQL and checks the city list, lookup by id and search by
 * name, where the exposed id is built from the state code and the municipality code.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests._Shared
{
    public class CidadeTests
    {
        /// <summary>
        /// State 7 is deleted and never reinserted, so city 90903 points to a missing state; both
        /// tests call this first to reset the rows.
        /// </summary>
        private static void Insert()
        {
            Db.MySql("DELETE FROM geo_uf_cods WHERE cod_uf IN (7, 9)");
            Db.MySql("DELETE FROM geo_lat_long_city_br WHERE id IN (90901, 90902, 90903)");
            Db.MySql("INSERT INTO geo_uf_cods (cod_uf, estado, uf) VALUES (9, 'Estado909', 'EN')");
            Db.MySql(@"INSERT INTO geo_lat_long_city_br (id, cod_uf, cod_municipio, municipio) VALUES
                (90901, 9, 12, 'Cidade909 Zeta'), (90902, 9, 3, 'Cidade909 Alfa'), (90903, 7, 4, 'Cidade909 Sem Estado')");
        }

        [Fact]
        public void ListsReadsAndSearchesTheCities()
        {
            Insert();

            var todas = Api.Json(Api.Send(HttpMethod.Get, "_Shared/Cidade"))
                .Where(c => ((string)c["descricaoCidade"]).StartsWith("Cidade909 ")).ToList();
            // Ids combine state and municipality: state 9 with municipality 3 gives 900003, and
            // with 12 gives 900012; the row without a state is expected absent.
            Assert.Equal(new[] { 900003, 900012 }, todas.Select(c => (int)c["idCidade"]));

            var cidade = Api.Json(Api.Send(HttpMethod.Get, "_Shared/Cidade?idCidade=900012"));
            Assert.Equal("Cidade909 Zeta", (string)cidade["descricaoCidade"]);
            Assert.Equal("Estado909", (string)cidade["descricaoEstado"]);

            // A lowercase fragment is expected to find 'Cidade909 Alfa', and Single fails if any
            // other seeded city matches too.
            var busca = Api.Json(Api.Send(HttpMethod.Get, "_Shared/Cidade?cidade=dade909 a"));
            Assert.Equal("Cidade909 Alfa", (string)busca.Single()["descricaoCidade"]);
        }

        [Fact]
        public void AnUnknownIdIsNullAndANameWithoutStateIsNotFound()
        {
            Insert();

            Assert.Equal("null", Api.Body(Api.Send(HttpMethod.Get, "_Shared/Cidade?idCidade=700004")));
            Assert.Empty(Api.Json(Api.Send(HttpMethod.Get, "_Shared/Cidade?cidade=Sem Estado")).Where(c => ((string)c["descricaoCidade"]).StartsWith("Cidade909")));
        }
    }
}
