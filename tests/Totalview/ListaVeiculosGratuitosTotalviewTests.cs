/*
 * Posts the free-titles list for the seeded month and expects one print row per state for the free
 * title that GratuitosData seeds, at 100 and 30.
 */
using Xunit;

namespace Tests.Totalview
{
    public class ListaVeiculosGratuitosTotalviewTests
    {
        [Fact]
        public void AveragesTheDailyDistributionByStateOfThePoints()
        {
            TotalviewData.Seed();

            Assert.Equal(new[] { "91201:Gratuito 912:Impresso:9121:br-ga:100", "91201:Gratuito 912:Impresso:9122:br-gb:30" }, TotalviewData.Post("ListaVeiculosGratuitosTotalview"));
        }
    }
}
