/*
 * Checks the published-period endpoint for each platform; Get formats each answer as first
 * month/year and last month/year. Print platforms answer the periodo_certificados row that matches
 * their publication, periodicity or circulation type. The device platforms answer a range that
 * starts at 1/2015 and ends at the last production month of the web management status.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Totalview
{
    public class PeriodoDivulgadoTotalviewTests
    {
        private static string Get(string plataforma)
        {
            var periodo = Api.Json(Api.Send(HttpMethod.Get, "Totalview/PeriodoDivulgadoTotalview?plataforma=" + plataforma));
            return $"{periodo["primeiroMes"]}/{periodo["primeiroAno"]}-{periodo["ultimoMes"]}/{periodo["ultimoAno"]}";
        }

        [Fact]
        public void AnswersTheCertifiedPeriodOfEachPrintPlatform()
        {
            // Rows are deleted by id and also by every key the endpoint matches on. This way no
            // older row with the same publication or circulation type can be answered in place of
            // a seeded one.
            Db.MySql("DELETE FROM periodo_certificados WHERE Id BETWEEN 91201 AND 91299 OR codTipoPublicacao IN (1, 2, 3, 12) OR codTipoCirculacao = 3");
            // Each platform's row ends in a different month, 1 to 7, so a platform that reads the
            // wrong row shows at once. For example, controlada reads the circulation type 3 row,
            // which ends in month 6.
            Db.MySql(@"INSERT INTO periodo_certificados (Id, codTipoPublicacao, codTipoPeriodicidade, codTipoCirculacao, mesInicial, anoInicial, mes, ano) VALUES
                (91201, 1, 1, NULL, 1, 2015, 1, 2023), (91202, 3, 1, NULL, 1, 2015, 2, 2023), (91203, 2, 2, NULL, 1, 2015, 3, 2023), (91204, 2, 4, NULL, 1, 2015, 4, 2023),
                (91205, 2, 5, NULL, 1, 2015, 5, 2023), (91206, NULL, NULL, 3, 5, 2015, 6, 2023), (91207, 12, NULL, NULL, 3, 2017, 7, 2023)");

            Assert.Equal(new[] { "1/2015-1/2023", "1/2015-2/2023", "1/2015-3/2023", "1/2015-4/2023", "1/2015-5/2023", "5/2015-6/2023", "3/2017-7/2023" },
                new[] { "jornal", "jornalSuplemento", "revistaSemanal", "revistaMensal", "revistaDemais", "controlada", "gratuito" }.Select(Get));
        }

        [Fact]
        public void DevicesRunFromJanuary2015ToTheLastMonthInProduction()
        {
            // The whole table is cleared because the answer is the latest qualifying row among all
            // of its rows.
            Db.Sql("WEB", "DELETE FROM [dbo].[management_status]");
            Db.Sql("WEB", @"INSERT INTO [dbo].[management_status] ([idInstitute], [lastDay], [idWeek], [flagProduction]) VALUES
                (1, '2023-02-28', NULL, 1), (1, '2023-03-31', NULL, 1), (1, '2023-04-30', NULL, 0), (1, '2023-05-31', 21, 1), (2, '2023-06-30', NULL, 1)");

            // Month 3 wins because each later row fails one condition: month 4 is not in
            // production, month 5 has a week, and month 6 belongs to institute 2.
            Assert.Equal(new[] { "1/2015-3/2023", "1/2015-3/2023", "1/2015-3/2023" }, new[] { "desktop", "smartphone", "tablet" }.Select(Get));
        }
    }
}
