/*
 * Expects the weekly list to answer print rows per state, the digital edition's 30 under its print
 * id, and unlocated sales as state 1, BR-NL. Rows of circulation type 2, such as the 20 and the 8,
 * stay out.
 */
using Xunit;

namespace Tests.Totalview
{
    public class ListaVeiculosRevistasSemanaisTotalviewTests
    {
        [Fact]
        public void ListsWeeklyTitlesWithTheirDigitalEditionsAndUnlocatedSales()
        {
            TotalviewData.Seed();

            // March only; the other periodicities are left to their own lists
            Assert.Equal(new[] { "91221:Semanal 912:Digital:1:BR-NL:5", "91221:Semanal 912:Digital:9121:br-ga:30", "91221:Semanal 912:Impresso:9121:br-ga:120", "91221:Semanal 912:Impresso:9122:br-gb:50", "91223:Semanal 912 Online:Digital:1:BR-NL:7", "91223:Semanal 912 Online:Digital:9122:br-gb:20" }, TotalviewData.Post("ListaVeiculosRevistasSemanaisTotalview"));
        }
    }
}
