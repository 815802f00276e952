/*
 * Builds an Excel workbook from posted revenue rows and returns it as Base64 text. The rows are
 * sorted by Semana and a TOTAL row is appended. HelperExcel then writes them to a worksheet under
 * obj.title, and each data row gets alignment and number formats on columns A to K. Finally the
 * whole package is serialised to bytes and encoded.
 */
using REST.MediaPlanner.Infrastructure;
using REST.MediaPlanner.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Cors;
using OfficeOpenXml.Style;

namespace REST.Cysatix.Controllers.Revenue
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class WordsExportRevenueController : ApiController
    {
        [HttpPost]
        [Route("revenue/words/export")]
        public string WordsExport(ExportWordsObjRevenueVM obj)
        {
            // OrderBy keeps the original order of rows that share a Semana. A null listRevenue
            // throws here.
            List<ExportWordsRevenueVM> list_words = obj.listRevenue.OrderBy(o => o.Semana).ToList();
            // The total row is added after sorting, so it always ends up last. Only Comprador and
            // Valor are set on it, and its other columns keep their default values.
            list_words.Add(new ExportWordsRevenueVM { Comprador = "TOTAL", Valor = obj.total });
            OfficeOpenXml.ExcelPackage excelPackage = new OfficeOpenXml.ExcelPackage();
            var worksheet = HelperExcel.ExportExcel<ExportWordsRevenueVM>(list_words, excelPackage, obj.title);
            for (int i = 0; i < list_words.Count; i++)
            {
                // Item i is styled on sheet row i + 3. With four revenue rows plus TOTAL, five
                // items are styled on rows 3 through 7.
                int rowNum = i + 3;
                worksheet.Cells["A" + rowNum].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                worksheet.Cells["B" + rowNum].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                // Column C shows date and time. Columns E and F below show the date only.
                worksheet.Cells["C" + rowNum].Style.Numberformat.Format = "dd/MM/yyyy HH:mm:ss";
                worksheet.Cells["D" + rowNum].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                worksheet.Cells["E" + rowNum].Style.Numberformat.Format = "dd/MM/yyyy";
                worksheet.Cells["F" + rowNum].Style.Numberformat.Format = "dd/MM/yyyy";
                worksheet.Cells["G" + rowNum].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                worksheet.Cells["H" + rowNum].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                worksheet.Cells["I" + rowNum].Style.HorizontalAlignment = ExcelHorizontalAlignment.Right;
                // In this Excel format, "* " fills the cell width with spaces between the currency
                // symbol and the number. For example, 1234.5 shows as R$ followed by padding and
                // then 1,234.50.
                worksheet.Cells["J" + rowNum].Style.Numberformat.Format = "R$ * #,###.00";
                worksheet.Cells["K" + rowNum].Style.Numberformat.Format = "R$ * #,###.00";
            }
            // GetAsByteArray serialises the package, and Base64 turns those bytes into a string
            // the caller can decode back into the file.
            return System.Convert.ToBase64String(excelPackage.GetAsByteArray());
        }
    }
}
