/*
 * Checks that the published-period endpoint reads the first and last month and year from the
 * daily-newspaper row in periodo_certificados.
 */
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Jornais
{
    public class PeriodoDivulgadoJornaisTests
    {
        [Fact]
        public void AnswersThePublishedPeriodOfDailyNewspapers()
        {
            // Any row with type 1 and periodicity 1 is removed, so the seeded 91002 is the only
            // match; 91001 has type 2 and must be ignored.
            Db.MySql("DELETE FROM periodo_certificados WHERE Id IN (91001, 91002) OR (codTipoPublicacao = 1 AND codTipoPeriodicidade = 1)");
            Db.MySql(@"INSERT INTO periodo_certificados (Id, codTipoPublicacao, codTipoPeriodicidade, mesInicial, anoInicial, mes, ano)
                       VALUES (91001, 2, 1, 1, 2001, 12, 2001), (91002, 1, 1, 3, 2015, 8, 2024)");

            var response = Api.Send(HttpMethod.Get, "Jornais/PeriodoDivulgadoJornais");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var periodo = Api.Json(response);
            // The first month and year come from mesInicial/anoInicial, the last from mes/ano.
            Assert.Equal(new[] { 3, 2015, 8, 2024 }, new[] { (int)periodo["primeiroMes"], (int)periodo["primeiroAno"], (int)periodo["ultimoMes"], (int)periodo["ultimoAno"] });
        }
    }
}
