using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Gratuitos
{
    public class ListaVeiculosGratuitosTests
    {
        [Fact]
        public void SumsTheMonthsAuditedDistributionByTitleAndPointType()
        {
            GratuitosData.Seed();

            var lista = Api.Json(Api.Send(HttpMethod.Post, "Gratuitos/ListaVeiculosGratuitos", GratuitosData.Filtros(3)))
                .Where(r => (int)r["idVeiculo"] / 100 == 912)
                .Select(r => string.Join("|", new[] { "veiculo", "nomeFiliado", "cidade", "uf", "periodicidade", "diasDaSemana", "descricaoTipoPonto", "distribuicao" }.Select(k => (string)r[k])));

            Assert.Equal(new[] { "Gratuito 912|Editora 912|Cidade G|GA|Semanal 912|D,,,,,,S|Ponto 912 A|150", "Gratuito 912|Editora 912|Cidade G|GA|Semanal 912|D,,,,,,S|Ponto 912 B|30" }, lista);
        }
    }
}
