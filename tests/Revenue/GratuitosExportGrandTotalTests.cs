/*
 * Posts two point-type totals and checks that the sheet is named after the title and holds the
 * period row, the title row, field-name headers and one row per item.
 */
using Xunit;

namespace Tests.Revenue
{
    public class GratuitosExportGrandTotalTests
    {
        [Fact]
        public void AnswersAWorkbookOfTheTotalsByPointType()
        {
            var rows = Workbook.Rows("Revenue/GratuitosExportGrandTotal",
                "{\"list\":[{\"descricaoTipoPonto\":\"Ponto 912 A\",\"distribuicao\":150},{\"descricaoTipoPonto\":\"Ponto 912 B\",\"distribuicao\":30}],\"title\":\"Total Geral\",\"period\":\"Março/2023\"}", out var sheet);

            Assert.Equal("Total Geral", sheet);
            Assert.Equal(new[] { "Março/2023|", "Total Geral|", "descricaoTipoPonto|distribuicao", "Ponto 912 A|150", "Ponto 912 B|30" }, rows);
        }
    }
}
