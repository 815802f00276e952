/*
 * Posts one magazine row and checks that the sheet is named after the title and lists the period,
 * the title, the field names as headers and the row's values.
 */
using Xunit;

namespace Tests.Revenue
{
    public class RevistasExportListVeiculosTests
    {
        [Fact]
        public void AnswersAWorkbookOfTheVehicles()
        {
            var rows = Workbook.Rows("Revenue/RevistasExportListVeiculos",
                "{\"list\":[{\"veiculo\":\"Revista 911\",\"descricaoTipoPeriodicidade\":\"Mensal\",\"circulacao\":212}],\"title\":\"Veículos\",\"period\":\"Março/2023\"}", out var sheet);

            Assert.Equal("Veículos", sheet);
            Assert.Equal(new[] { "Março/2023||", "Veículos||", "veiculo|descricaoTipoPeriodicidade|circulacao", "Revista 911|Mensal|212" }, rows);
        }
    }
}
