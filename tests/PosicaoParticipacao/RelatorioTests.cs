/*
 * Checks that the report list answers the period-average report as id 1 and the month-by-month
 * report as id 2, in that order.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.PosicaoParticipacao
{
    public class RelatorioTests
    {
        [Fact]
        public void ListsTheTwoReports()
        {
            var relatorios = Api.Json(Api.Send(HttpMethod.Get, "PosicaoParticipacao/Relatorio"));

            Assert.Equal(new[] { "1 Média do Período", "2 Mês a Mês" }, relatorios.Select(r => $"{r["idRelatorio"]} {r["descricaoRelatorio"]}"));
        }
    }
}
