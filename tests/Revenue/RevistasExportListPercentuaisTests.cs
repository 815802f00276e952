/*
 * Checks that an empty period string leaves the title as the first non-empty row. Field-name
 * headers and the two rows follow, with percentages as sent, such as 70.75.
 */
using Xunit;

namespace Tests.Revenue
{
    public class RevistasExportListPercentuaisTests
    {
        [Fact]
        public void WithoutAPeriodStartsWithTheTitle()
        {
            var rows = Workbook.Rows("Revenue/RevistasExportListPercentuais",
                "{\"list\":[{\"descricao\":\"Estado A\",\"circulacao\":150,\"percentCirculacao\":70.75},{\"descricao\":\"Estado B\",\"circulacao\":62,\"percentCirculacao\":29.25}],\"title\":\"Percentuais\",\"period\":\"\"}", out var sheet);

            Assert.Equal("Percentuais", sheet);
            Assert.Equal(new[] { "Percentuais||", "descricao|circulacao|percentCirculacao", "Estado A|150|70.75", "Estado B|62|29.25" }, rows);
        }
    }
}
