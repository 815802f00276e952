/*
 * Seeds three periods, two active ('A') and one inactive ('I'), and posts a new month and year for
 * each active one. It then checks the success message and the list, which must leave out the
 * inactive row.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Intranet
{
    public class PeriodoCertificadosTests
    {
        private const string Route = "intranet/periodoCertificados";

        [Fact]
        public void ListsTheActivePeriodsAndUpdatesTheirMonthAndYear()
        {
            Db.MySql("DELETE FROM periodo_certificados WHERE Id IN (92101, 92102, 92103)");
            Db.MySql(@"INSERT INTO periodo_certificados (Id, descricao, mes, ano, ativo) VALUES
                (92101, 'Revistas 921', 1, 2090, 'A'), (92102, 'Jornais 921', 2, 2090, 'A'), (92103, 'Antigo 921', 3, 2090, 'I')");

            // The body is an array of {id, mes, ano}, and the answer is a plain JSON string, not
            // an object.
            Assert.Equal("[PERIODO CERTIFICADOS] - Atualizada com sucesso!",
                (string)Api.Json(Api.Send(HttpMethod.Post, Route, "[{\"id\":92101,\"mes\":11,\"ano\":2091},{\"id\":92102,\"mes\":12,\"ano\":2091}]")));

            var periodos = Api.Json(Api.Send(HttpMethod.Get, Route)).Where(p => ((string)p["descricao"]).EndsWith(" 921"));
            // The expected order puts 92102 before 92101, and 92103 is absent because it is
            // inactive.
            Assert.Equal(new[] { "92102 12/2091", "92101 11/2091" }, periodos.Select(p => $"{p["id"]} {p["mes"]}/{p["ano"]}"));
            // An empty array changes nothing and answers a different message.
            Assert.Equal("[PERIODO CERTIFICADOS] - Não foram encontrados dados para atualizar a tablea periodo_certificados",
                (string)Api.Json(Api.Send(HttpMethod.Post, Route, "[]")));
        }
    }
}
