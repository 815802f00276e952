/*
 * Posts two publisher rows and checks the sheet named after the title in the decoded workbook. The
 * title is in A1 and the field names are in row 2. Rows are sorted by publisher, so Editora A,
 * sent second, lands in row 3.
 */
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using System;
using System.IO;
using System.Net.Http;
using Xunit;

namespace Tests.Revenue
{
    public class WebsitesExportRevenueTests
    {
        [Fact]
        public void WritesTheRowsByPublisherInReais()
        {
            var body = new { title = "Receita 914", period = "", listRevenue = new[] { new { Editora = "Editora B", Contribuicao = 1.5, HoraHomem = 2, Total = 3.5 }, new { Editora = "Editora A", Contribuicao = 10.0, HoraHomem = 20, Total = 30.0 } } };

            // The period is empty, and the title still lands in A1.
            var response = Api.Send(HttpMethod.Post, "revenue/website/export", JToken.FromObject(body).ToString());

            using (var book = new ExcelPackage(new MemoryStream(Convert.FromBase64String((string)Api.Json(response)))))
            {
                var sheet = book.Workbook.Worksheets["Receita 914"];
                Assert.Equal("Receita 914", sheet.Cells["A1"].Text);
                Assert.Equal(new object[] { "Editora", "Contribuicao", "HoraHomem", "Total" }, new[] { sheet.Cells["A2"].Value, sheet.Cells["B2"].Value, sheet.Cells["C2"].Value, sheet.Cells["D2"].Value });
                // All numbers, including the integer HoraHomem 20, are compared as doubles read
                // back from the cells.
                Assert.Equal(new object[] { "Editora A", 10.0, 20.0, 30.0 }, new[] { sheet.Cells["A3"].Value, sheet.Cells["B3"].Value, sheet.Cells["C3"].Value, sheet.Cells["D3"].Value });
                Assert.Equal("Editora B", sheet.Cells["A4"].Value);
                // Both data rows, and only they, in reais.
                Assert.Equal(new[] { "R$ * #,###.00", "R$ * #,###.00", "General" }, new[] { sheet.Cells["D3"].Style.Numberformat.Format, sheet.Cells["B4"].Style.Numberformat.Format, sheet.Cells["B5"].Style.Numberformat.Format });
            }
        }
    }
}
