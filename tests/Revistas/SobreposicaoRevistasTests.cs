/*
 * Seeds four titles with digital-edition figures and checks the overlap report for March 2023.
 * Only the type 2 title and the type 5 title come back, the latter with " - Extraordinária" added
 * to its name. Each comes with its counts with and without overlap. The digital title, the
 * circulation-code-2 title and the July row drop out.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Revistas
{
    public class SobreposicaoRevistasTests
    {
        [Fact]
        public void ListsTheDigitalEditionWithAndWithoutOverlapOfPaidTitles()
        {
            Magazines.Seed();
            Magazines.Title(91101, 2, 1, "Revista 911");
            Magazines.Title(91102, 11, 1, "Revista 911 - Digital");
            Magazines.Title(91103, 5, 1, "Especial 911", 9112);
            Magazines.Title(91104, 2, 2, "Controlada 911");
            Db.MySql(@"INSERT INTO circulacao_revista_complementar (codPublicacao, codTipoCirculacao, mes, ano, mesFinal, anoFinal, edicaoDigital, edicaoDigitalSemSobreposicao) VALUES
                (91101, 1, 1, 2023, 6, 2023, 40, 25), (91101, 1, 7, 2023, 12, 2023, 99, 99), (91102, 1, 1, 2023, 6, 2023, 99, 99),
                (91103, 1, 3, 2023, 3, 2023, 12, 4), (91104, 1, 1, 2023, 6, 2023, 99, 99)");

            var lista = Api.Json(Api.Send(HttpMethod.Post, "Revistas/SobreposicaoRevistas", Magazines.Filtros(3)))
                .Where(s => (int)s["idVeiculo"] / 100 == 911).Select(s => $"{s["veiculo"]}:{s["edicaoDigitalComSobreposicao"]}:{s["edicaoDigitalSemSobreposicao"]}");

            Assert.Equal(new[] { "Revista 911:40:25", "Especial 911 - Extraordinária:12:4" }, lista);
        }
    }
}
