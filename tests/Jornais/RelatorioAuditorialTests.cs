/*
 * Walks an audit report through an insert, an update and a delete by year, checking the reports
 * listed for a given year each time.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Jornais
{
    public class RelatorioAuditorialTests
    {
        private static Newtonsoft.Json.Linq.JToken[] Reports(int ano) =>
            Api.Json(Api.Send(HttpMethod.Get, "Relatorio/RelatorioAuditorial")).Where(r => (int)r["ano"] == ano).ToArray();

        [Fact]
        public void UploadsAReportReplacesItsFileAndDeletesTheYear()
        {
            // A report in 1911 is seeded to show that the year delete leaves other years alone.
            Db.MySql("DELETE FROM relatorio_auditoria WHERE YEAR(periodo) IN (1910, 1911); INSERT INTO relatorio_auditoria (arquivo, codCirculacao, periodo, idUser, dataCadastro) VALUES ('outro', 1, '1911-02-01', 7, NOW())");

            // An id of 0 asks for a new report, and the answer is true on success.
            var added = Api.Send(HttpMethod.Post, "Relatorio/RelatorioAuditorial", "{\"idRelatorioAuditoria\": 0, \"arquivo\": \"JVBERi0x\", \"codCirculacao\": 4, \"periodo\": \"1910-08-01T10:00:00\"}");
            Assert.Equal(HttpStatusCode.OK, added.StatusCode);
            Assert.True((bool)Api.Json(added));
            var report = Assert.Single(Reports(1910));
            // A period in August gives semester 2, and the user id comes back as 1 though the body
            // sends none.
            Assert.Equal("JVBERi0x 4 2 1", $"{report["arquivo"]} {report["codCirculacao"]} {report["semestre"]} {report["idUser"]}");

            var id = (int)report["idRelatorioAuditoria"];
            // Updating by id replaces only the file: the check below still shows circulation 4 and
            // the original period, not the posted 1 and 1999.
            Assert.True((bool)Api.Json(Api.Send(HttpMethod.Post, "Relatorio/RelatorioAuditorial", "{\"idRelatorioAuditoria\": " + id + ", \"arquivo\": \"novo\", \"codCirculacao\": 1, \"periodo\": \"1999-01-01\"}")));
            report = Assert.Single(Reports(1910));
            Assert.Equal($"{id} novo 4 1910-08-01", $"{report["idRelatorioAuditoria"]} {report["arquivo"]} {report["codCirculacao"]} {(System.DateTime)report["periodo"]:yyyy-MM-dd}");

            // Posting the year after the route deletes all reports of that year, while the
            // February report of 1911 stays, with semester 1.
            Assert.True((bool)Api.Json(Api.Send(HttpMethod.Post, "Relatorio/RelatorioAuditorial/1910")));
            Assert.Empty(Reports(1910));
            Assert.Equal(1, (int)Assert.Single(Reports(1911))["semestre"]);
        }
    }
}
