/*
 * Expects the list of other periodicities to hold just the one title whose periodicity is taken by
 * neither the weekly list nor the monthly list.
 */
using Xunit;

namespace Tests.Totalview
{
    public class ListaVeiculosRevistasDemaisTotalviewTests
    {
        [Fact]
        public void ListsTitlesOfTheOtherPeriodicities()
        {
            TotalviewData.Seed();

            Assert.Equal(new[] { "91226:Anual 912:Impresso:9121:br-ga:15" }, TotalviewData.Post("ListaVeiculosRevistasDemaisTotalview"));
        }
    }
}
