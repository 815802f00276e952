/*
 * Checks the percentage export: the answered Base64 workbook has a sheet named after the title,
 * with the same three leading rows as the other exports, then headers and one data row.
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
    public class JornaisExportListPercentuaisTests
    {
        [Fact]
        public void AnswersAWorkbookHoldingThePostedPercentages()
        {
            var response = Api.Send(HttpMethod.Post, "Jornais/JornaisExportListPercentuais", @"{""title"": ""Percentuais"", ""period"": ""Março de 2091"",
                ""list"": [{""aba"": ""UF"", ""descricao"": ""SP"", ""domingo"": 300, ""domingoPercent"": 12.5, ""mediaSegSab"": 200, ""segSabPercent"": 10.25, ""mediaSegDom"": 210, ""segDomPercent"": 10.5}]}");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var sheet = new ExcelPackage(new MemoryStream(Convert.FromBase64String((string)Api.Json(response)))).Workbook.Worksheets["Percentuais"];
            // There are eight columns, one per posted property, and the single row lands on row 5.
            Assert.Equal("A1:H5", sheet.Dimension.Address);
            Assert.Equal("aba|descricao|domingo|domingoPercent|mediaSegSab|segSabPercent|mediaSegDom|segDomPercent", string.Join("|", Enumerable.Range(1, 8).Select(c => sheet.Cells[4, c].Text)));
            // Cell values, not text, are compared here: posted integers come back as doubles, and
            // the percentages keep their decimals.
            Assert.Equal(new object[] { "UF", "SP", 300.0, 12.5, 200.0, 10.25, 210.0, 10.5 }, Enumerable.Range(1, 8).Select(c => sheet.Cells[5, c].Value));
        }
    }
}
