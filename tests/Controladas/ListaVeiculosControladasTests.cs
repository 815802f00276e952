/*
 * Posts filter sets built by Magazines.Filtros to Controladas/ListaVeiculosControladas. It checks
 * the seeded controlled titles' circulation per title, state and format, in the months each filter
 * picks.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using Tests.Revistas;
using Xunit;

namespace Tests.Controladas
{
    public class ListaVeiculosControladasTests
    {
        /// <summary>
        /// Requires 200 OK, keeps ids whose integer division by 100 gives 911 (91100 to 91199),
        /// formats each row and sorts the result so that response order doesn't matter.
        /// </summary>
        private static string[] Post(string filtros)
        {
            var response = Api.Send(HttpMethod.Post, "Controladas/ListaVeiculosControladas", filtros);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return Api.Json(response).Where(r => (int)r["idVeiculo"] / 100 == 911)
                .Select(r => $"{r["idVeiculo"]}:{r["idEstado"]}:{r["descricaoTipoFormato"]}:{r["circulacao"]}").OrderBy(s => s).ToArray();
        }

        [Fact]
        public void ListsControlledCirculationOfTheMonthByStateAndFormat()
        {
            ControladasData.Seed();
            // Title 91111 has Jan–Jun 2023 rows in two states and a separate Jul–Dec row of 777.
            // Its type-11 edition 91112 has a row of 40, and the paid title 91114 has a row of
            // 999.
            Db.MySql(@"INSERT INTO circulacao_revista (codPublicacao, codTipoCirculacao, codTipoPeriodicidade, codEstado, metropolitana, mes, ano, mesFinal, anoFinal, qtdeCirculacao) VALUES
                (91111, 4, 9111, 9111, 'S', 1, 2023, 6, 2023, 200), (91111, 4, 9111, 9112, 'N', 1, 2023, 6, 2023, 80), (91111, 4, 9111, 9111, 'S', 7, 2023, 12, 2023, 777),
                (91112, 4, 9111, 9111, 'N', 1, 2023, 6, 2023, 40), (91113, 4, 9111, 9112, 'N', 1, 2023, 6, 2023, 15), (91114, 1, 9111, 9111, 'N', 1, 2023, 6, 2023, 999)");

            // the type-11 edition counts under its print title; the paid title is left out
            Assert.Equal(new[] { "91111:9111:Digital:40", "91111:9111:Impresso:200", "91111:9112:Impresso:80", "91113:9112:Digital:15" }, Post(Magazines.Filtros(3)));
            // the permission keeps the titles seated in its states
            Assert.Equal(new[] { "91113:9112:Digital:15" }, Post(Magazines.Filtros(3, estados: "9112")));
            // With 7 as the first argument of Filtros, only the Jul–Dec row of 777 is returned,
            // and the estados value "0,0,0" still lets its state-9111 row through.
            Assert.Equal(new[] { "91111:9111:Impresso:777" }, Post(Magazines.Filtros(7, estados: "0,0,0")));
        }
    }
}
