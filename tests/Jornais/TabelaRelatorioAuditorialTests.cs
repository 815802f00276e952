/*
 * Checks the per-month counts of audit reports by circulation code for the year 1912.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Jornais
{
    public class TabelaRelatorioAuditorialTests
    {
        [Fact]
        public void CountsThePeriodsReportsPerCirculation()
        {
            // Code 4 appears twice in January, so jornal counts 2. The July row with code 1 shows
            // up only under revista, which ties revista to code 1.
            Db.MySql(@"DELETE FROM relatorio_auditoria WHERE YEAR(periodo) = 1912;
                INSERT INTO relatorio_auditoria (arquivo, codCirculacao, periodo) VALUES
                ('a', 4, '1912-01-01'), ('b', 4, '1912-01-01'), ('c', 1, '1912-01-01'), ('d', 3, '1912-01-01'), ('e', 6, '1912-01-01'),
                ('f', 2, '1912-01-01'), ('g', 5, '1912-01-01'), ('h', 1, '1912-07-01')");

            var response = Api.Send(HttpMethod.Get, "Relatorio/TabelaRelatorioAuditorial");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var rows = Api.Json(response).Where(r => ((DateTime)r["periodo"]).Year == 1912)
                .Select(r => $"{(DateTime)r["periodo"]:MM} {r["jornal"]} {r["revista"]} {r["controladaDirigido"]} {r["controladaVariado"]} {r["mistaDirigido"]}");
            // Each month gets one row, and codes without a report in that month count zero.
            Assert.Equal(new[] { "01 2 1 1 1 1", "07 0 1 0 0 0" }, rows.OrderBy(s => s));
        }
    }
}
