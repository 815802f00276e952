/*
 * Seeds two certified periods and checks that Controladas/PeriodoDivulgadoControladas answers with
 * the codTipoCirculacao 3 row, reporting its first month and year and its last month and year.
 */
using System.Net.Http;
using Xunit;

namespace Tests.Controladas
{
    public class PeriodoDivulgadoControladasTests
    {
        [Fact]
        public void AnswersTheCertifiedPeriodOfControlledCirculation()
        {
            // Every codTipoCirculacao 3 row is removed first, so the seeded 91112 is the only one
            // of that type.
            Db.MySql("DELETE FROM periodo_certificados WHERE Id IN (91111, 91112) OR codTipoCirculacao = 3");
            Db.MySql(@"INSERT INTO periodo_certificados (Id, codTipoPublicacao, codTipoPeriodicidade, codTipoCirculacao, mesInicial, anoInicial, mes, ano)
                VALUES (91111, 2, 2, 1, 1, 2015, 6, 2023), (91112, 2, 4, 3, 5, 2015, 4, 2023)");

            var periodo = Api.Json(Api.Send(HttpMethod.Get, "Controladas/PeriodoDivulgadoControladas"));

            Assert.Equal("5/2015-4/2023", $"{periodo["primeiroMes"]}/{periodo["primeiroAno"]}-{periodo["ultimoMes"]}/{periodo["ultimoAno"]}");
        }
    }
}
