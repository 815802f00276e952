/*
 * Checks the sales export when the period is an empty string, in which case the sheet starts with
 * the title instead of a period line and a blank row.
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
    public class JornaisExportListVendasTests
    {
        [Fact]
        public void WithoutAPeriodTheTitleHeadsTheSheetAndTheRowsFollow()
        {
            var response = Api.Send(HttpMethod.Post, "Jornais/JornaisExportListVendas", @"{""title"": ""Vendas"", ""period"": """",
                ""list"": [{""descricaoTipoFormato"": ""Impresso"", ""descricaoTipoVenda"": ""Venda Avulsa"", ""periodo"": ""jan/2091"",
                            ""domingo"": 704, ""segunda"": 526, ""terca"": 500, ""quarta"": 400, ""quinta"": 400, ""sexta"": 400, ""sabado"": 400, ""mediaSegSab"": 101, ""mediaSegDom"": 111}]}");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            var sheet = new ExcelPackage(new MemoryStream(Convert.FromBase64String((string)Api.Json(response)))).Workbook.Worksheets["Vendas"];
            // With no period, the layout shifts up two rows compared with the other exports: title
            // on row 1, headers on row 2 and the single data row on row 3, twelve columns wide.
            Assert.Equal("A1:L3", sheet.Dimension.Address);
            Assert.Equal(new[] { "Vendas", "descricaoTipoFormato|descricaoTipoVenda|periodo|domingo|segunda|terca|quarta|quinta|sexta|sabado|mediaSegSab|mediaSegDom",
                "Impresso|Venda Avulsa|jan/2091|704|526|500|400|400|400|400|101|111" },
                Enumerable.Range(1, 3).Select(r => string.Join("|", Enumerable.Range(1, 12).Select(c => sheet.Cells[r, c].Text)).TrimEnd('|')));
        }
    }
}
