/*
 * Checks the vehicle export: the answered Base64 workbook's sheet, named after the title, carries
 * the posted vehicles under a header row built from the property names.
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
    public class JornaisExportListVeiculosTests
    {
        [Fact]
        public void AnswersAWorkbookHoldingThePostedVehicles()
        {
            var response = Api.Send(HttpMethod.Post, "Jornais/JornaisExportListVeiculos", @"{""title"": ""Veiculos"", ""period"": ""Março de 2091"",
                ""list"": [{""veiculo"": ""Jornal A"", ""diasDaSemana"": ""D,S,T,Q,Q,S,S"", ""domingo"": 700, ""mediaSegSab"": 100, ""mediaSegDom"": 110},
                           {""veiculo"": ""Jornal B"", ""diasDaSemana"": "",S,,Q,,S,"", ""domingo"": 0, ""mediaSegSab"": 130, ""mediaSegDom"": 130}]}");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var sheet = new ExcelPackage(new MemoryStream(Convert.FromBase64String((string)Api.Json(response)))).Workbook.Worksheets["Veiculos"];
            // The sheet is five columns wide, and rows 1–3 hold the period and title, so the two
            // vehicles end on row 6.
            Assert.Equal("A1:E6", sheet.Dimension.Address);
            // The weekday string is copied as text unchanged, including the empty slots between
            // commas.
            Assert.Equal(new[] { "veiculo|diasDaSemana|domingo|mediaSegSab|mediaSegDom", "Jornal A|D,S,T,Q,Q,S,S|700|100|110", "Jornal B|,S,,Q,,S,|0|130|130" },
                Enumerable.Range(4, 3).Select(r => string.Join("|", Enumerable.Range(1, 5).Select(c => sheet.Cells[r, c].Text))));
        }
    }
}
