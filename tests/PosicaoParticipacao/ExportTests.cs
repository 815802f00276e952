/*
 * Posts report bodies to the participation export and checks the workbook that comes back as a
 * Base64 string in the JSON answer. One test covers the period-average layout with its cover
 * sheet. The other covers the month-by-month layout, where the ranking columns appear only for a
 * single month.
 */
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.PosicaoParticipacao
{
    public class ExportTests
    {
        /// <summary>
        /// The JSON answer is a single string of Base64 workbook bytes, so the cast to string comes
        /// before decoding. Callers dispose the package.
        /// </summary>
        private static ExcelPackage Export(object body) =>
            new ExcelPackage(new MemoryStream(Convert.FromBase64String((string)Api.Json(Api.Send(HttpMethod.Post, "PosicaoParticipacao/Export", JToken.FromObject(body).ToString())))));

        /// <summary>
        /// Columns are 1-based, so columns = 7 reads A through G of that row. Empty cells read as
        /// null.
        /// </summary>
        private static object[] Row(ExcelWorksheet sheet, int row, int columns) => Enumerable.Range(1, columns).Select(c => sheet.Cells[row, c].Value).ToArray();

        [Fact]
        public void WritesTheCoverAndOneRowPerTitle()
        {
            var rows = new[] { new { posicao = 1, participacao = 65.0, veiculo = "Jornal 913", periodicidade = "Diária", uf = "Q2", qtdIJA = 1, circulacao = 650 },
                new { posicao = 2, participacao = 35.0, veiculo = "Jornal 913", periodicidade = "Diária", uf = "Q1", qtdIJA = 3, circulacao = 350 } };

            using (var book = Export(new { relatorio = "Média do Período", periodo = "01/2093 a 03/2093", categoria = "Jornal Pago", tipoMedia = "Edição", totalCirculacao = 1000, totalVeiculo = 1, listaVeiculos = rows }))
            {
                var capa = book.Workbook.Worksheets["Capa"];
                // The cover puts "Período: " before the period and keeps the circulation total as
                // a number, read back as the double 1000.0.
                Assert.Equal(new object[] { "Média do Período", "Período: 01/2093 a 03/2093", "Jornal Pago", "Edição", 1000.0 }, new[] { capa.Cells["A1"].Value, capa.Cells["A2"].Value, capa.Cells["A3"].Value, capa.Cells["B10"].Value, capa.Cells["B25"].Value });
                var dados = book.Workbook.Worksheets["Dados"];
                Assert.Equal("Média do Período - Período: 01/2093 a 03/2093", dados.Cells["A1"].Value);
                Assert.Equal(new object[] { "Posição", "Participação % ", "Publicação", "Periodicidade", "UF", "Qtde. IJA", "Média" }, Row(dados, 2, 7));
                // Participation is written as text with a comma decimal, so 65.0 becomes "65,00".
                // Position, IJA count and circulation stay numeric doubles.
                Assert.Equal(new object[] { 1.0, "65,00", "Jornal 913", "Diária", "Q2", 1.0, 650.0 }, Row(dados, 3, 7));
                Assert.Equal(new object[] { 2.0, "35,00", "Jornal 913", "Diária", "Q1", 3.0, 350.0 }, Row(dados, 4, 7));
                Assert.Null(dados.Cells["A5"].Value);
            }
        }

        [Fact]
        public void AMonthByMonthReportShowsTheEvolutionAndRanksOnlyASingleMonth()
        {
            var rows = new[] { new { posicao = 1, participacao = 100.0, veiculo = "Jornal 913", periodicidade = "Diária", uf = "Q1", periodo = "2093-03-01", evolucaoMes = 50.0, evolucaoAno = 12.345, circulacao = 300 } };

            // With onlyOneMonth true, position and participation stay ahead of the title, and
            // evolucaoAno 12.345 is written as the text "12,35".
            using (var book = Export(new { relatorio = "Mês a Mês", periodo = "03/2093", onlyOneMonth = true, listaVeiculos = rows }))
                Assert.Equal(new object[] { 1.0, "100,00", "Jornal 913", "Diária", "Q1", "03/2093", "50,00", "12,35", 300.0 }, Row(book.Workbook.Worksheets["Dados"], 3, 9));

            using (var book = Export(new { relatorio = "Mês a Mês", periodo = "02/2093 a 03/2093", onlyOneMonth = false, listaVeiculos = rows }))
            {
                var dados = book.Workbook.Worksheets["Dados"];
                // With more than one month, the ranking columns drop out, so the header starts at
                // Publicação and the eighth column is empty.
                Assert.Equal(new object[] { "Publicação", "Periodicidade", "UF", "Período", "Evolução Mês %", "Evolução Ano %", "Média", null }, Row(dados, 2, 8));
                Assert.Equal(new object[] { "Jornal 913", "Diária", "Q1", "03/2093", "50,00", "12,35", 300.0 }, Row(dados, 3, 7));
            }
        }
    }
}
