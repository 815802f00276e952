/*
 * Expects the monthly list to take both the monthly and the fortnightly paid titles, while the
 * controlled titles of the same periodicity stay out.
 */
using Xunit;

namespace Tests.Totalview
{
    public class ListaVeiculosRevistasMensaisTotalviewTests
    {
        [Fact]
        public void ListsMonthlyAndFortnightlyTitles()
        {
            TotalviewData.Seed();

            Assert.Equal(new[] { "91224:Mensal 912:Impresso:9121:br-ga:70", "91225:Quinzenal 912:Impresso:9121:br-ga:35" }, TotalviewData.Post("ListaVeiculosRevistasMensaisTotalview"));
        }
    }
}
