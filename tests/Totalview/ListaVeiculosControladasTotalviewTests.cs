using Xunit;

namespace Tests.Totalview
{
    public class ListaVeiculosControladasTotalviewTests
    {
        [Fact]
        public void ListsControlledTitlesWithTheirDigitalEditions()
        {
            TotalviewData.Seed();

            // codCirculacao 11 titles count here as in the paid lists; paid (1) ones don't
            Assert.Equal(new[] { "91223:Semanal 912 Online:Digital:9122:br-gb:20", "91231:Controlada 912:Digital:9121:br-ga:40", "91231:Controlada 912:Impresso:9121:br-ga:200" }, TotalviewData.Post("ListaVeiculosControladasTotalview"));
        }
    }
}
