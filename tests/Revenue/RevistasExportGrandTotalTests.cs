/*
 * Checks that the magazine grand-total export lays out the period, the title, the headers and the
 * rows. A circulation of 3000000000, beyond the 32-bit integer range, is written back in full.
 */
using Xunit;

namespace Tests.Revenue
{
    public class RevistasExportGrandTotalTests
    {
        [Fact]
        public void AnswersAWorkbookWithPeriodTitleHeadersAndRows()
        {
            var rows = Workbook.Rows("Revenue/RevistasExportGrandTotal",
                "{\"list\":[{\"descricao\":\"Impresso\",\"circulacao\":150},{\"descricao\":\"Digital\",\"circulacao\":3000000000}],\"title\":\"Total Geral\",\"period\":\"Março/2023\"}", out var sheet);

            Assert.Equal("Total Geral", sheet);
            Assert.Equal(new[] { "Março/2023|", "Total Geral|", "descricao|circulacao", "Impresso|150", "Digital|3000000000" }, rows);
        }
    }
}
