/*
 * Posts one percentage row with a null period. Checks that the sheet is named after the title and
 * that the title is the first non-empty row, followed by headers and data.
 */
using Xunit;

namespace Tests.Revenue
{
    public class GratuitosExportListPercentuaisTests
    {
        [Fact]
        public void AnswersAWorkbookOfThePercentages()
        {
            var rows = Workbook.Rows("Revenue/GratuitosExportListPercentuais",
                "{\"list\":[{\"descricaoTipoPonto\":\"Ponto 912 A\",\"distribuicao\":150,\"percentDistribuicao\":83.33}],\"title\":\"Percentuais\",\"period\":null}", out var sheet);

            Assert.Equal("Percentuais", sheet);
            Assert.Equal(new[] { "Percentuais||", "descricaoTipoPonto|distribuicao|percentDistribuicao", "Ponto 912 A|150|83.33" }, rows);
        }
    }
}
