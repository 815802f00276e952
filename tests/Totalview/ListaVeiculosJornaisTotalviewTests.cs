/*
 * Expects the newspaper list to sum a title's rows per state (1000 + 200 = 1200 in state 9121), to
 * leave out the other month's 999, and to answer the digital title's 300 under its print title's
 * id.
 */
using Xunit;

namespace Tests.Totalview
{
    public class ListaVeiculosJornaisTotalviewTests
    {
        [Fact]
        public void SumsPrintByStateAndDigitalEditionsUnderTheirPrintTitle()
        {
            TotalviewData.Seed();

            // supplements (types 3 and 7) are left to their own list
            Assert.Equal(new[] { "91211:Jornal 912:Digital:9121:br-ga:300", "91211:Jornal 912:Impresso:9121:br-ga:1200", "91211:Jornal 912:Impresso:9122:br-gb:500", "91215:Edição 912 - Extraordinária:Impresso:9121:br-ga:40" }, TotalviewData.Post("ListaVeiculosJornaisTotalview"));
        }
    }
}
