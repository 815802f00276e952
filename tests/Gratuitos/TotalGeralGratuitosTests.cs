using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Gratuitos
{
    public class TotalGeralGratuitosTests
    {
        private static string[] Post(int mes, string estados = null) =>
            Api.Json(Api.Send(HttpMethod.Post, "Gratuitos/TotalGeralGratuitos", GratuitosData.Filtros(mes, estados: estados)))
                .Where(r => (int)r["idVeiculo"] / 100 == 912)
                .Select(r => string.Join("|", new[] { "descricaoTipoPonto", "veiculo", "descricaoTipoVeiculo", "periodicidade", "diasDaSemana", "descricaoRegiao", "descricaoEstado", "distribuicao" }.Select(k => (string)r[k]))).ToArray();

        [Fact]
        public void TotalsByPointTypeAndTitleInThePermittedStates()
        {
            GratuitosData.Seed();

            Assert.Equal(new[] {
                "Ponto 912 A|Gratuito 912|Gratuitas - Ambiente Urbano 912|Semanal 912|D,,,,,,S|Regiao 912|Estado G|150",
                "Ponto 912 B|Gratuito 912|Gratuitas - Ambiente Urbano 912|Semanal 912|D,,,,,,S|Regiao 912|Estado G|30" }, Post(3));
            // the permission keeps the titles seated in its states
            Assert.Empty(Post(3, "9122"));
            Assert.Equal(new[] { "Ponto 912 B|Outro 912|Gratuitas - Ambiente Rural 912|Semanal 912||Regiao 912 B|Estado H|70" }, Post(4, "9122"));
            Assert.Empty(Post(4, "x"));
            // a title distributed in two states has a row for each
            Db.MySql("INSERT INTO gra_dados_gratuito_planner (idPublicacao, mes, ano, idUf, idRegiao, idTipoPonto, auditado) VALUES (91202, 4, 2023, 9121, 9121, 91202, 5)");
            Assert.Equal(new[] { "Ponto 912 B|Outro 912|Gratuitas - Ambiente Rural 912|Semanal 912||Regiao 912 B|Estado H|70", "Ponto 912 B|Outro 912|Gratuitas - Ambiente Rural 912|Semanal 912||Regiao 912|Estado G|5" },
                Post(4).OrderBy(r => r));
        }
    }
}
