/*
 * Posts filter sets to Controladas/ListaVeiculosDiscriminacaoControladas and checks each
 * controlled title's branch and position breakdown, with company and copy counts, for the months
 * the filter picks.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using Tests.Revistas;
using Xunit;

namespace Tests.Controladas
{
    public class ListaVeiculosDiscriminacaoControladasTests
    {
        /// <summary>
        /// Unlike the other Controladas tests, the rows are not sorted here, so the assertions also
        /// check the order of the response.
        /// </summary>
        private static string[] Post(string filtros)
        {
            var response = Api.Send(HttpMethod.Post, "Controladas/ListaVeiculosDiscriminacaoControladas", filtros);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return Api.Json(response).Where(r => (int)r["idVeiculo"] / 100 == 911)
                .Select(r => $"{r["idVeiculo"]}:{r["descricaoTipoFormato"]}:{r["descricaoTipoDiscriminacao"]}:{r["discriminacao"]}:{r["empresas"]}:{r["exemplares"]}").ToArray();
        }

        [Fact]
        public void ListsBranchesThenPositionsOfEachTitleAndItsDigitalEdition()
        {
            ControladasData.Seed();
            // flagRamoEspecialidade 1 rows are listed as branches and 2 rows as positions, and
            // ordem sets their order. The Jul–Dec row of 999 falls outside Filtros(3).
            Db.MySql(@"INSERT INTO circulacao_revista_discriminacao (codPublicacao, mes, ano, mesFinal, anoFinal, flagRamoEspecialidade, ordem, discriminacao, empresas, exemplares) VALUES
                (91111, 1, 2023, 6, 2023, 2, 1, 'Diretores', 3, 30), (91111, 1, 2023, 6, 2023, 1, 2, 'Comércio', 5, 50), (91111, 1, 2023, 6, 2023, 1, 1, 'Indústria', 10, 100),
                (91111, 7, 2023, 12, 2023, 1, 1, 'Indústria', 99, 999), (91112, 1, 2023, 6, 2023, 1, 1, 'Indústria', 2, 20), (91113, 1, 2023, 6, 2023, 1, 1, 'Serviços', 1, 9)");

            // 91111's print rows come first: its branches by ordem (Indústria 1, Comércio 2), then
            // its position Diretores. The digital rows follow, with 91112's row reported under
            // 91111.
            Assert.Equal(new[] {
                "91111:Impresso:Discriminação de Ramos:Indústria:10:100", "91111:Impresso:Discriminação de Ramos:Comércio:5:50",
                "91111:Impresso:Discriminação de Cargos e Especialidades:Diretores:3:30", "91113:Digital:Discriminação de Ramos:Serviços:1:9",
                "91111:Digital:Discriminação de Ramos:Indústria:2:20" }, Post(Magazines.Filtros(3)));
            // the chosen titles (the digital edition goes with its print title) and the permission's states
            Assert.Equal(4, Post(Magazines.Filtros(3, ids: "[91111]")).Length);
            // Title 91113 is the only one seated in state 9112, so only its row is returned.
            Assert.Equal(new[] { "91113:Digital:Discriminação de Ramos:Serviços:1:9" }, Post(Magazines.Filtros(3, estados: "9112")));
        }
    }
}
