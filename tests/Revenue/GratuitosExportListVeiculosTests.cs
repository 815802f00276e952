/*
 * Posts one vehicle row and checks that the sheet is named after the title and holds the period,
 * the title, the field names and the row. The weekday string "D,,,,,,S" is kept exactly as sent.
 */
using Xunit;

namespace Tests.Revenue
{
    public class GratuitosExportListVeiculosTests
    {
        [Fact]
        public void AnswersAWorkbookOfTheVehicles()
        {
            var rows = Workbook.Rows("Revenue/GratuitosExportListVeiculos",
                "{\"list\":[{\"veiculo\":\"Gratuito 912\",\"periodicidade\":\"Semanal\",\"diasDaSemana\":\"D,,,,,,S\",\"distribuicao\":180}],\"title\":\"Veículos\",\"period\":\"Março/2023\"}", out var sheet);

            Assert.Equal("Veículos", sheet);
            Assert.Equal(new[] { "Março/2023|||", "Veículos|||", "veiculo|periodicidade|diasDaSemana|distribuicao", "Gratuito 912|Semanal|D,,,,,,S|180" }, rows);
        }
    }
}
