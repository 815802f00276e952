/*
 * Seeds a certified period ending June 2023 and circulation rows for a paid title and a controlled
 * title. Checks that periodicity 9111 reports April 2023 as its last month, both as 202304 and as
 * display text, compared ignoring case.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Revistas
{
    public class TipoPeriodicidadeRevistasTests
    {
        [Fact]
        public void ListsThePeriodicitiesWithTheirLastMonthUpToTheCertifiedOne()
        {
            Magazines.Seed();
            Magazines.Title(91101, 2, 1, "Revista 911");
            Magazines.Title(91102, 2, 2, "Controlada 911");
            // Removes other type 2, periodicity 2 certified rows, so the June 2023 row inserted
            // next is the only one of that kind.
            Db.MySql("DELETE FROM periodo_certificados WHERE Id = 91101 OR (codTipoPublicacao = 2 AND codTipoPeriodicidade = 2)");
            Db.MySql("INSERT INTO periodo_certificados (Id, codTipoPublicacao, codTipoPeriodicidade, mesInicial, anoInicial, mes, ano) VALUES (91101, 2, 2, 1, 2015, 6, 2023)");
            // the last month counted is April 2023: September is past the certified June, the other title is controlled
            Db.MySql(@"INSERT INTO circulacao_revista (codPublicacao, codTipoCirculacao, codTipoPeriodicidade, codEstado, mes, ano, mesFinal, anoFinal, qtdeCirculacao) VALUES
                (91101, 1, 9111, 9111, 1, 2023, 2, 2023, 10), (91101, 1, 9111, 9111, 3, 2023, 4, 2023, 10), (91101, 1, 9111, 9111, 7, 2023, 9, 2023, 10),
                (91102, 1, 9111, 9111, 5, 2023, 5, 2023, 10)");

            // Single fails if periodicity 9111 is missing or listed more than once.
            var tipo = Api.Json(Api.Send(HttpMethod.Get, "Revistas/TipoPeriodicidadeRevistas")).Single(t => (int)t["idTipoPeriodicidade"] == 9111);

            Assert.Equal("Periodicidade 911|202304|* Disponível até: abr/2023", $"{tipo["descricaoTipoPeriodicidade"]}|{tipo["ultimoMesAno"]}|{tipo["periodoFinal"]}", ignoreCase: true);
        }
    }
}
