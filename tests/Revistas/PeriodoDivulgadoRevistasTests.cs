/*
 * Seeds two certified periods for publication type 2. Checks that the answer reports the
 * periodicity 2 row, January 2015 to June 2023, and not the periodicity 4 row.
 */
using System.Net.Http;
using Xunit;

namespace Tests.Revistas
{
    public class PeriodoDivulgadoRevistasTests
    {
        [Fact]
        public void AnswersTheCertifiedPeriodOfWeeklyMagazines()
        {
            // Also clears any other type 2, periodicity 2 row, so only the seeded one matches.
            Db.MySql("DELETE FROM periodo_certificados WHERE Id IN (91101, 91102) OR (codTipoPublicacao = 2 AND codTipoPeriodicidade = 2)");
            Db.MySql(@"INSERT INTO periodo_certificados (Id, codTipoPublicacao, codTipoPeriodicidade, codTipoCirculacao, mesInicial, anoInicial, mes, ano)
                VALUES (91101, 2, 4, 1, 2, 2016, 9, 2022), (91102, 2, 2, 1, 1, 2015, 6, 2023)");

            var periodo = Api.Json(Api.Send(HttpMethod.Get, "Revistas/PeriodoDivulgadoRevistas"));

            Assert.Equal("1/2015-6/2023", $"{periodo["primeiroMes"]}/{periodo["primeiroAno"]}-{periodo["ultimoMes"]}/{periodo["ultimoAno"]}");
        }
    }
}
