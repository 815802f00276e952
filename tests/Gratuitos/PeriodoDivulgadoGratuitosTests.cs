using System.Net.Http;
using Xunit;

namespace Tests.Gratuitos
{
    public class PeriodoDivulgadoGratuitosTests
    {
        [Fact]
        public void AnswersTheCertifiedPeriodOfFreeTitles()
        {
            Db.MySql("DELETE FROM periodo_certificados WHERE Id IN (91201, 91202) OR codTipoPublicacao = 12");
            Db.MySql(@"INSERT INTO periodo_certificados (Id, codTipoPublicacao, codTipoPeriodicidade, mesInicial, anoInicial, mes, ano)
                VALUES (91201, 2, 2, 1, 2015, 6, 2023), (91202, 12, 2, 3, 2017, 2, 2023)");

            var periodo = Api.Json(Api.Send(HttpMethod.Get, "Gratuitos/PeriodoDivulgadoGratuitos"));

            Assert.Equal("3/2017-2/2023", $"{periodo["primeiroMes"]}/{periodo["primeiroAno"]}-{periodo["ultimoMes"]}/{periodo["ultimoAno"]}");
        }
    }
}
