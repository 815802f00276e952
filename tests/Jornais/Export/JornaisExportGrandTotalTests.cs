/*
 * Posts a title, a period line and rows to the grand-total export and reads back the answered
 * workbook. The workbook arrives as a Base64 string and has a sheet named after the title.
 */
using OfficeOpenXml;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Jornais.Export
{
    public class JornaisExportGrandTotalTests
    {
        [Fact]
        public void AnswersAWorkbookHoldingThePeriodTitleAndRows()
        {
            var response = Api.Send(HttpMethod.Post, "Jornais/JornaisExportGrandTotal", @"{""title"": ""Total Geral"", ""period"": ""Período: Março de 2091"",
                ""list"": [{""aba"": ""Total"", ""descricao"": ""Impresso"", ""domingo"": 1500, ""mediaSegSab"": 1200, ""mediaSegDom"": 1250},
                           {""aba"": ""Total"", ""descricao"": ""Digital"", ""domingo"": 70, ""mediaSegSab"": 10, ""mediaSegDom"": 11}]}");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var sheet = new ExcelPackage(new MemoryStream(Convert.FromBase64String((string)Api.Json(response)))).Workbook.Worksheets["Total Geral"];
            // Row 1 holds the period, row 2 is blank, row 3 holds the title, row 4 the property
            // names as headers, and rows 5–6 the data, five columns wide.
            Assert.Equal("A1:E6", sheet.Dimension.Address);
            // TrimEnd drops the empty cells joined on rows 1–3.
            Assert.Equal(new[] { "Período: Março de 2091", "", "Total Geral", "aba|descricao|domingo|mediaSegSab|mediaSegDom", "Total|Impresso|1500|1200|1250", "Total|Digital|70|10|11" },
                Enumerable.Range(1, 6).Select(r => string.Join("|", Enumerable.Range(1, 5).Select(c => sheet.Cells[r, c].Text)).TrimEnd('|')));
        }
    }
}
