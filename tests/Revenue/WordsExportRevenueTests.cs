/*
 * Posts two weekly sales and a total, then checks the decoded workbook. Rows are sorted by week,
 * so Comprador Y's week 1 comes first. Values sit in column K, and a TOTAL row after the data
 * carries the sent total of 15.
 */
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using System;
using System.IO;
using System.Net.Http;
using Xunit;

namespace Tests.Revenue
{
    public class WordsExportRevenueTests
    {
        [Fact]
        public void WritesTheSalesByWeekAndATotalRow()
        {
            var body = new { title = "Words 914", total = 15, listRevenue = new[] {
                new { Comprador = "Comprador X", Semana = 2, DataInicio = "2091-01-08", Qtd = 2, Valor = 10 },
                new { Comprador = "Comprador Y", Semana = 1, DataInicio = "2091-01-01", Qtd = 1, Valor = 5 } } };

            var response = Api.Send(HttpMethod.Post, "revenue/words/export", JToken.FromObject(body).ToString());

            using (var book = new ExcelPackage(new MemoryStream(Convert.FromBase64String((string)Api.Json(response)))))
            {
                var sheet = book.Workbook.Worksheets["Words 914"];
                Assert.Equal("Words 914", sheet.Cells["A1"].Text);
                // The header row leaves gaps between columns, so Semana sits in D and Valor in K.
                // Only these three headers are checked.
                Assert.Equal(new object[] { "Comprador", "Semana", "Valor" }, new[] { sheet.Cells["A2"].Value, sheet.Cells["D2"].Value, sheet.Cells["K2"].Value });
                Assert.Equal(new object[] { "Comprador Y", 1.0, 5.0, "Comprador X", "TOTAL", 15.0 }, new[] { sheet.Cells["A3"].Value, sheet.Cells["D3"].Value, sheet.Cells["K3"].Value, sheet.Cells["A4"].Value, sheet.Cells["A5"].Value, sheet.Cells["K5"].Value });
                Assert.Equal(new[] { "dd/MM/yyyy", "R$ * #,###.00", "R$ * #,###.00" }, new[] { sheet.Cells["E3"].Style.Numberformat.Format, sheet.Cells["K3"].Style.Numberformat.Format, sheet.Cells["K5"].Style.Numberformat.Format });
                // DataInicio is stored as a date formatted dd/MM/yyyy, so the cell text reads
                // 01/01/2091 rather than the ISO string that was sent.
                Assert.Equal("01/01/2091", sheet.Cells["E3"].Text);
            }
        }
    }
}
