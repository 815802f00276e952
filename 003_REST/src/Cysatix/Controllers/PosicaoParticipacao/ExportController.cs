/*
 * Builds a two-sheet Excel workbook in memory from a posted export view model and returns it as a
 * Base64 string. The "Capa" sheet holds the report title, period, category, the chosen filters,
 * two totals and the issue date. The "Dados" sheet writes one row per listaVeiculos entry from row
 * 3 down. Its column layout depends on whether relatorio contains "Mês" and, if so, on
 * onlyOneMonth. Each branch sets indexMerg to its last column, and the shared styling of the title
 * band in row 1 and the header row 2 reads it afterward.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using REST.MediaPlanner.ViewModels;
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.PosicaoParticipacao
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ExportController : ApiController
    {
        public string Post(ExportPublicacaoParticipacaoVM obj)
        {
            // The package is created without a file, so it exists only in memory until
            // GetAsByteArray serializes it at the end.
            ExcelPackage p = new ExcelPackage();

            //Capa
            ExcelWorksheet s1 = p.Workbook.Worksheets.Add("Capa");


            // The title is merged across columns A to C, while the period and category rows below
            // span A to F.
            ExcelRange r1 = s1.Cells[1, 1, 1, 3];
            r1.Merge = true;
            r1.Style.Font.Bold = true;
            r1.Style.Font.Size = 26;
            r1.Value = obj.relatorio;

            ExcelRange r2 = s1.Cells[2, 1, 2, 6];
            r2.Merge = true;
            r2.Style.Font.Size = 16;
            r2.Value = String.Format("Período: {0}", obj.periodo);

            ExcelRange r3 = s1.Cells[3, 1, 3, 6];
            r3.Merge = true;
            r3.Style.Font.Size = 16;
            r3.Value = obj.categoria;

            // Styles are set on whole ranges (column A rows 8 to 40 bold at size 13, column B size
            // 13) before any value is written. Every label and value placed below, from row 8 to
            // row 30, falls inside these ranges and takes on that style.
            ExcelRange r4 = s1.Cells[8, 1, 40, 1];
            r4.Style.Font.Bold = true;
            r4.Style.Font.Size = 13;

            s1.Cells[8, 2, 40, 2].Style.Font.Size = 13;

            s1.Cells[8, 1].Value = "Filtros Selecionados:";
            s1.Cells[10, 1].Value = "Tipo de Média:";
            s1.Cells[10, 2].Value = obj.tipoMedia;

            s1.Cells[11, 1].Value = "Publicação:";
            s1.Cells[11, 2].Value = obj.veiculos;

            s1.Cells[12, 1].Value = "Status:";
            s1.Cells[12, 2].Value = obj.status;

            s1.Cells[13, 1].Value = "Edição:";
            s1.Cells[13, 2].Value = obj.edicao;

            s1.Cells[14, 1].Value = "Distribuição:";
            s1.Cells[14, 2].Value = obj.distribuicao;

            s1.Cells[15, 1].Value = "Periodicidade:";
            s1.Cells[15, 2].Value = obj.periodicidade;

            s1.Cells[16, 1].Value = "Localidade:";
            s1.Cells[16, 2].Value = obj.localidade;

            s1.Cells[17, 1].Value = "Região:";
            s1.Cells[17, 2].Value = obj.regiao;

            s1.Cells[18, 1].Value = "Estado:";
            s1.Cells[18, 2].Value = obj.estado;

            // Rows 19 to 22 and 24 are left empty, which spaces the totals away from the filter
            // list.
            s1.Cells[23, 1].Value = "Total de Publicações:";
            s1.Cells[23, 2].Value = obj.totalVeiculo;
            s1.Cells[23, 2].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            // "#,##0" shows grouped thousands and no decimals, so a numeric 1234567 shows as
            // 1,234,567 with the separators of the viewer's Excel locale.
            s1.Cells[23, 2].Style.Numberformat.Format = "#,##0";

            s1.Cells[25, 1].Value = "Total das Médias:";
            s1.Cells[25, 2].Value = obj.totalCirculacao;
            s1.Cells[25, 2].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            s1.Cells[25, 2].Style.Numberformat.Format = "#,##0";

            s1.Cells[30, 1].Value = "Data de Emissão:";
            // The date is written as text, not as an Excel date. In a custom .NET format, '/' and
            // ':' are replaced by the current culture's date and time separators.
            s1.Cells[30, 2].Value = obj.dataEmissao.ToString("dd/MM/yyyy HH:mm:ss");

            // Dimension covers the used range, so this auto-fit must run after the last Capa cell
            // is written.
            s1.Cells[s1.Dimension.Address].AutoFitColumns();

            //Dados
            ExcelWorksheet s2 = p.Workbook.Worksheets.Add("Dados");
            // Every branch below assigns this value: 9 for the single-month layout and 7 for the
            // other two. The header styling after the branch needs it.
            int indexMerg;

            // The match is ordinal and case-sensitive and includes the accented "ê", so only a
            // title containing exactly "Mês" gets the monthly layouts. relatorio must not be null
            // here, or Contains throws.
            if (obj.relatorio.Contains("Mês"))
            {
                if (obj.onlyOneMonth)
                {
                    // The single-month layout has nine columns: position and share first, then the
                    // shared publication columns, both evolution columns and the average.
                    indexMerg = 9;
                    s2.Cells[2, 1].Value = "Posição";
                    s2.Cells[2, 2].Value = "Participação %";
                    s2.Cells[2, 3].Value = "Publicação";
                    s2.Cells[2, 4].Value = "Periodicidade";
                    s2.Cells[2, 5].Value = "UF";
                    s2.Cells[2, 6].Value = "Período";
                    s2.Cells[2, 7].Value = "Evolução Mês %";
                    s2.Cells[2, 8].Value = "Evolução Ano %";
                    s2.Cells[2, 9].Value = "Média";

                    // Data rows start at row 3, under the title band and the header row. Item 0
                    // goes to row 3 and item 4 to row 7. An empty list leaves only the two header
                    // rows.
                    for (int i = 0; i < obj.listaVeiculos.Count; i++)
                    {
                        int row = 3 + i;

                        s2.Cells[row, 1].Value = obj.listaVeiculos[i].posicao;
                        // The share is written as pt-BR text with two decimals, so 1234.5 becomes
                        // "1.234,50". Text cells are left-aligned by default, so right alignment
                        // is set by hand, and Excel cannot sum these cells.
                        s2.Cells[row, 2].Value = obj.listaVeiculos[i].participacao.ToString("N2", CultureInfo.CreateSpecificCulture("pt-BR"));
                        s2.Cells[row, 2].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;

                        s2.Cells[row, 3].Value = obj.listaVeiculos[i].veiculo;
                        s2.Cells[row, 4].Value = obj.listaVeiculos[i].periodicidade;
                        s2.Cells[row, 5].Value = obj.listaVeiculos[i].uf;
                        // "MM/yyyy" keeps only a two-digit month and the four-digit year. The
                        // separator comes from the current culture.
                        s2.Cells[row, 6].Value = obj.listaVeiculos[i].periodo.ToString("MM/yyyy");

                        s2.Cells[row, 7].Value = obj.listaVeiculos[i].evolucaoMes.ToString("N2", CultureInfo.CreateSpecificCulture("pt-BR"));
                        s2.Cells[row, 7].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;

                        s2.Cells[row, 8].Value = obj.listaVeiculos[i].evolucaoAno.ToString("N2", CultureInfo.CreateSpecificCulture("pt-BR"));
                        s2.Cells[row, 8].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;

                        // Circulation is stored without conversion to text, so the "#,##0" format
                        // applies to it when the value is numeric.
                        s2.Cells[row, 9].Value = obj.listaVeiculos[i].circulacao;
                        s2.Cells[row, 9].Style.Numberformat.Format = "#,##0";
                        s2.Cells[row, 9].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    }
                }
                else
                {
                    // With more than one month the list is not ranked, so position and share are
                    // dropped. Seven columns remain, and the average is column G.
                    indexMerg = 7;
                    s2.Cells[2, 1].Value = "Publicação";
                    s2.Cells[2, 2].Value = "Periodicidade";
                    s2.Cells[2, 3].Value = "UF";
                    s2.Cells[2, 4].Value = "Período";
                    s2.Cells[2, 5].Value = "Evolução Mês %";
                    s2.Cells[2, 6].Value = "Evolução Ano %";
                    s2.Cells[2, 7].Value = "Média";

                    for (int i = 0; i < obj.listaVeiculos.Count; i++)
                    {
                        int row = 3 + i;

                        s2.Cells[row, 1].Value = obj.listaVeiculos[i].veiculo;
                        s2.Cells[row, 2].Value = obj.listaVeiculos[i].periodicidade;
                        s2.Cells[row, 3].Value = obj.listaVeiculos[i].uf;
                        s2.Cells[row, 4].Value = obj.listaVeiculos[i].periodo.ToString("MM/yyyy");

                        s2.Cells[row, 5].Value = obj.listaVeiculos[i].evolucaoMes.ToString("N2", CultureInfo.CreateSpecificCulture("pt-BR"));
                        s2.Cells[row, 5].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;

                        s2.Cells[row, 6].Value = obj.listaVeiculos[i].evolucaoAno.ToString("N2", CultureInfo.CreateSpecificCulture("pt-BR"));
                        s2.Cells[row, 6].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;

                        s2.Cells[row, 7].Value = obj.listaVeiculos[i].circulacao;
                        s2.Cells[row, 7].Style.Numberformat.Format = "#,##0";
                        s2.Cells[row, 7].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                    }
                }

            }
            else
            {
                // The non-monthly layout swaps period and evolution for the Qtde. IJA count. It
                // also has seven columns, so the header width matches the multi-month case.
                indexMerg = 7;
                s2.Cells[2, 1].Value = "Posição";
                s2.Cells[2, 2].Value = "Participação % ";
                s2.Cells[2, 3].Value = "Publicação";
                s2.Cells[2, 4].Value = "Periodicidade";
                s2.Cells[2, 5].Value = "UF";
                s2.Cells[2, 6].Value = "Qtde. IJA";
                s2.Cells[2, 7].Value = "Média";

                for (int i = 0; i < obj.listaVeiculos.Count; i++)
                {
                    int row = 3 + i;

                    s2.Cells[row, 1].Value = obj.listaVeiculos[i].posicao;
                    s2.Cells[row, 2].Value = obj.listaVeiculos[i].participacao.ToString("N2", CultureInfo.CreateSpecificCulture("pt-BR"));
                    s2.Cells[row, 2].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;

                    s2.Cells[row, 3].Value = obj.listaVeiculos[i].veiculo;
                    s2.Cells[row, 4].Value = obj.listaVeiculos[i].periodicidade;
                    s2.Cells[row, 5].Value = obj.listaVeiculos[i].uf;
                    s2.Cells[row, 6].Value = obj.listaVeiculos[i].qtdIJA;

                    s2.Cells[row, 7].Value = obj.listaVeiculos[i].circulacao;
                    s2.Cells[row, 7].Style.Numberformat.Format = "#,##0";
                    s2.Cells[row, 7].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                }
            }

            // The title band spans A through column indexMerg, so 9 gives A1:I1 and 7 gives A1:G1.
            // It has to follow the branch that sets indexMerg.
            ExcelRange cabecalho = s2.Cells[1, 1, 1, indexMerg];
            cabecalho.Merge = true;
            cabecalho.Style.Font.Bold = true;
            cabecalho.Style.Font.Size = 13;
            cabecalho.Style.Fill.PatternType = ExcelFillStyle.Solid;
            cabecalho.Style.Font.Color.SetColor(Color.White);
            cabecalho.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            // The title band and the header row use the same fill and white font.
            cabecalho.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.FromArgb(79, 129, 189));
            cabecalho.Value = String.Format("{0} - Período: {1}", obj.relatorio, obj.periodo);

            ExcelRange titulos = s2.Cells[2, 1, 2, indexMerg];
            // AutoFilter on row 2 adds filter dropdowns over exactly the columns of the chosen
            // layout.
            titulos.AutoFilter = true;
            titulos.Style.Font.Bold = true;
            titulos.Style.Fill.PatternType = ExcelFillStyle.Solid;
            titulos.Style.Fill.BackgroundColor.SetColor(System.Drawing.Color.FromArgb(79, 129, 189));
            titulos.Style.Font.Color.SetColor(Color.White);
            // This runs after all data rows are written, so the column widths fit the longest
            // value in each column.
            s2.Cells[s2.Dimension.Address].AutoFitColumns();

            // The action returns a string, so the workbook bytes go out as Base64, about 4/3 of
            // the byte size. For example, 3000 bytes become 4000 characters, and the client has to
            // decode them to get the file.
            byte[] data = p.GetAsByteArray();
            string result = Convert.ToBase64String(data);

            return result;
        }
    }
}
