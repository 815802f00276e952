/*
 * Seeds digital-edition figures for the controlled titles and checks that
 * Controladas/SobreposicaoControladas lists each title's digital edition with and without overlap,
 * limited to the permitted states.
 */
using System.Linq;
using System.Net.Http;
using Tests.Revistas;
using Xunit;

namespace Tests.Controladas
{
    public class SobreposicaoControladasTests
    {
        [Fact]
        public void ListsTheDigitalOverlapOfControlledTitlesInThePermittedStates()
        {
            ControladasData.Seed();
            // The rows of 91112 and of the paid title 91114 are not expected in the result.
            // 91113's row covers only March 2023.
            Db.MySql(@"INSERT INTO circulacao_revista_complementar (codPublicacao, codTipoCirculacao, mes, ano, mesFinal, anoFinal, edicaoDigital, edicaoDigitalSemSobreposicao) VALUES
                (91111, 4, 1, 2023, 6, 2023, 40, 25), (91112, 4, 1, 2023, 6, 2023, 99, 99), (91113, 4, 3, 2023, 3, 2023, 12, 4), (91114, 1, 1, 2023, 6, 2023, 99, 99)");

            // The local Post turns each row into its title, its figure with overlap and its figure
            // without overlap; a null estados places no state limit.
            string[] Post(string estados) => Api.Json(Api.Send(HttpMethod.Post, "Controladas/SobreposicaoControladas", Magazines.Filtros(3, estados: estados)))
                .Where(s => (int)s["idVeiculo"] / 100 == 911).Select(s => $"{s["veiculo"]}:{s["edicaoDigitalComSobreposicao"]}:{s["edicaoDigitalSemSobreposicao"]}").ToArray();

            Assert.Equal(new[] { "Controlada 911:40:25", "Controlada 911 Online:12:4" }, Post(null));
            Assert.Equal(new[] { "Controlada 911 Online:12:4" }, Post("9112"));
        }
    }
}
