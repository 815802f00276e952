/*
 * Builds Excel workbooks from lists of word-count report rows and returns each workbook as a
 * Base64 string. Every method follows the same steps. It creates a new package, then passes the
 * list, the package and a fixed sheet name to HelperExcel.ExportExcel and gets back a worksheet.
 * Next, a loop styles one sheet row per list item, setting only alignment and number formats and
 * never values. Finally, it serializes the package and Base64-encodes it. The methods share no
 * state. The column letters here must follow the column order of each row type, so adding or
 * reordering columns in a row type needs matching letter changes.
 */
using Entities.Words;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using REST.MediaPlanner.Infrastructure;
using REST.MediaPlanner.ViewModels._Shared;
using System;
using System.Collections.Generic;
using System.Web;
using Entities._Shared;

namespace REST.MediaPlanner.Exports
{
    public static class WordsExport
    {
        #region CONSOLIDADO CSV
        /// <summary>
        /// Styles four columns for the grand total sheet: column A is left-aligned, and columns B
        /// through D use the grouped whole-number format.
        /// </summary>
        public static string GrandTotal(List<GrandTotal> list)
        {
            // The package lives only in memory, with no file path, so nothing is written to disk
            // by this method.
            ExcelPackage package = new ExcelPackage();

            var worksheet = HelperExcel.ExportExcel(list, package, "Total Geral de Palavras");

            for (int i = 0; i < list.Count; i++)
            {
                // Item i is styled on sheet row i + 3. Item 0 lands on row 3, and in a 10-item
                // list the last item lands on row 12. This offset must match the row where the
                // data rows start on the worksheet, or the styles fall on the wrong rows.
                var num = i + 3;

                #region CAMPAIGN
                // Column A gets alignment only, so its values keep whatever format the helper gave
                // them.
                worksheet.Cells[$"A{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region START DATE
                // In the Excel format "* #,##0", the asterisk and space repeat a space to fill the
                // cell width. The #,##0 part shows a whole number with thousands grouping and no
                // decimals, so 1234567 displays as 1,234,567 in an English locale.
                worksheet.Cells[$"B{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region END DATE
                worksheet.Cells[$"C{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region TOTAL WORDS
                worksheet.Cells[$"D{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion
            }

            // GetAsByteArray serializes the whole package as xlsx bytes. It has to come after all
            // styling, because changes made later would not be in these bytes.
            var bytes = package.GetAsByteArray();

            // Base64 turns n bytes into 4 × ceil(n / 3) characters, so 3000 bytes of workbook
            // become a 4000-character string.
            var base64 = Convert.ToBase64String(bytes);

            return base64;
        }
        #endregion

        #region PALAVRAS CSV
        /// <summary>
        /// Word list sheet: columns A and B are left-aligned text, and C through E are grouped
        /// whole numbers.
        /// </summary>
        public static string WordList(List<WordList> list)
        {
            ExcelPackage package = new ExcelPackage();

            var worksheet = HelperExcel.ExportExcel(list, package, "Lista de Palavras");

            // With an empty list the loop does not run, and the workbook is returned with only
            // what the helper wrote.
            for (int i = 0; i < list.Count; i++)
            {
                var num = i + 3;

                #region DATE
                worksheet.Cells[$"A{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region WEEKDAY
                worksheet.Cells[$"B{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region TOTAL URL
                worksheet.Cells[$"C{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region TOTAL WORDS
                worksheet.Cells[$"D{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region UNIQUE WORDS
                worksheet.Cells[$"E{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion
            }

            var bytes = package.GetAsByteArray();

            var base64 = Convert.ToBase64String(bytes);

            return base64;
        }
        #endregion

        #region CLOUD CSV
        /// <summary>
        /// Tag cloud sheet with two columns: the word in A, left-aligned, and its count in B as a
        /// grouped whole number.
        /// </summary>
        public static string WordCloud(List<WordCloudList> list)
        {
            ExcelPackage package = new ExcelPackage();

            var worksheet = HelperExcel.ExportExcel(list, package, "Tag Cloud");

            for (int i = 0; i < list.Count; i++)
            {
                var num = i + 3;

                #region WORD
                worksheet.Cells[$"A{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region TOTAL WORDS
                worksheet.Cells[$"B{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion
            }

            var bytes = package.GetAsByteArray();

            var base64 = Convert.ToBase64String(bytes);

            return base64;
        }
        #endregion

        #region WEBSITES CSV
        /// <summary>
        /// Takes WebsitesVM view models rather than entities. Column A is left-aligned, and B
        /// through D are grouped whole numbers.
        /// </summary>
        public static string WebsiteList(List<WebsitesVM> list)
        {
            ExcelPackage package = new ExcelPackage();

            var worksheet = HelperExcel.ExportExcel(list, package, "Lista de Websites");

            for (int i = 0; i < list.Count; i++)
            {
                var num = i + 3;

                #region NAME
                worksheet.Cells[$"A{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region TOTAL WORDS
                worksheet.Cells[$"B{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region TOTAL URL
                worksheet.Cells[$"C{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region UNIQUE WORDS
                worksheet.Cells[$"D{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion
            }

            var bytes = package.GetAsByteArray();

            var base64 = Convert.ToBase64String(bytes);

            return base64;
        }
        #endregion

        #region HEAT MAP

        /// <summary>
        /// The four HeatMap overloads are chosen at compile time by the element type of the list,
        /// and all name the sheet "Mapa de Calor". They differ only in how many left-aligned text
        /// columns come before the three numeric columns. The country overload has two, so its
        /// numbers sit in C to E.
        /// </summary>
        public static string HeatMap(List<MapExcelCountry> list)
        {
            ExcelPackage package = new ExcelPackage();

            var worksheet = HelperExcel.ExportExcel(list, package, "Mapa de Calor");

            for (int i = 0; i < list.Count; i++)
            {
                var num = i + 3;

                #region CODE
                worksheet.Cells[$"A{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region NAME
                worksheet.Cells[$"B{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region TOTAL WORDS
                worksheet.Cells[$"C{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region TOTAL URL
                worksheet.Cells[$"D{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region UNIQUE WORDS
                worksheet.Cells[$"E{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion
            }

            var bytes = package.GetAsByteArray();

            var base64 = Convert.ToBase64String(bytes);

            return base64;
        }

        /// <summary>
        /// The DMA overload has three text columns, A to C. That pushes the numeric trio one column
        /// right, to D through F.
        /// </summary>
        public static string HeatMap(List<MapExcelDMA> list)
        {
            ExcelPackage package = new ExcelPackage();

            var worksheet = HelperExcel.ExportExcel(list, package, "Mapa de Calor");

            for (int i = 0; i < list.Count; i++)
            {
                var num = i + 3;

                #region CODE
                worksheet.Cells[$"A{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region NAME
                worksheet.Cells[$"B{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region REGION
                worksheet.Cells[$"C{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region TOTAL WORDS
                worksheet.Cells[$"D{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region TOTAL URL
                worksheet.Cells[$"E{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region UNIQUE WORDS
                worksheet.Cells[$"F{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion
            }

            var bytes = package.GetAsByteArray();

            var base64 = Convert.ToBase64String(bytes);

            return base64;
        }

        /// <summary>
        /// The state overload has five text columns, A to E, so its three numeric columns are F, G
        /// and H.
        /// </summary>
        public static string HeatMap(List<MapExcelState> list)
        {
            ExcelPackage package = new ExcelPackage();

            var worksheet = HelperExcel.ExportExcel(list, package, "Mapa de Calor");

            for (int i = 0; i < list.Count; i++)
            {
                var num = i + 3;

                #region CODE
                worksheet.Cells[$"A{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region NAME
                worksheet.Cells[$"B{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region CLASSIFICATION
                worksheet.Cells[$"C{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region PUBLIC AGENT
                worksheet.Cells[$"D{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region CITIES
                worksheet.Cells[$"E{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region TOTAL WORDS
                worksheet.Cells[$"F{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region TOTAL URL
                worksheet.Cells[$"G{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region UNIQUE WORDS
                worksheet.Cells[$"H{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion
            }

            var bytes = package.GetAsByteArray();

            var base64 = Convert.ToBase64String(bytes);

            return base64;
        }

        /// <summary>
        /// The city overload has the widest layout. Six text columns, A to F, come before the
        /// numeric columns G to I.
        /// </summary>
        public static string HeatMap(List<MapExcelCity> list)
        {
            ExcelPackage package = new ExcelPackage();

            var worksheet = HelperExcel.ExportExcel(list, package, "Mapa de Calor");

            for (int i = 0; i < list.Count; i++)
            {
                var num = i + 3;

                #region CODE
                worksheet.Cells[$"A{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region STATE CODE
                worksheet.Cells[$"B{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region NAME
                worksheet.Cells[$"C{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region UF
                worksheet.Cells[$"D{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region CAPITAL
                worksheet.Cells[$"E{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region REGION
                worksheet.Cells[$"F{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region TOTAL WORDS
                worksheet.Cells[$"G{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region TOTAL URL
                worksheet.Cells[$"H{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region UNIQUE WORDS
                worksheet.Cells[$"I{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion
            }

            var bytes = package.GetAsByteArray();

            var base64 = Convert.ToBase64String(bytes);

            return base64;
        }
        #endregion

        #region DAY PARTS

        /// <summary>
        /// Day parts sheet: column A is the only centered column in this class, B through F are
        /// left-aligned, and G uses the grouped whole-number format.
        /// </summary>
        public static string DayParts(List<DaypartsExcel> list)
        {
            ExcelPackage package = new ExcelPackage();

            var worksheet = HelperExcel.ExportExcel(list, package, "Partes do Dia");

            for (int i = 0; i < list.Count; i++)
            {
                var num = i + 3;

                #region DAY
                worksheet.Cells[$"A{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                #endregion

                #region HOUR
                worksheet.Cells[$"B{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region CHANNEL
                worksheet.Cells[$"C{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region DAYPART
                worksheet.Cells[$"D{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region REGION
                worksheet.Cells[$"E{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region UF
                worksheet.Cells[$"F{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region TOTAL WORDS
                worksheet.Cells[$"G{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region UNIQUE WORDS
                // Column H is given left alignment only. Unlike G, it receives no number format.
                worksheet.Cells[$"H{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion
            }

            var bytes = package.GetAsByteArray();

            var base64 = Convert.ToBase64String(bytes);

            return base64;
        }
        #endregion

        #region DAILY

        /// <summary>
        /// Daily metrics sheet: column A gets both alignment and a date format, and B through D are
        /// grouped whole numbers.
        /// </summary>
        public static string DailyList(List<DailyModel> list)
        {
            ExcelPackage package = new ExcelPackage();

            var worksheet = HelperExcel.ExportExcel(list, package, "Métricas Diária");

            for (int i = 0; i < list.Count; i++)
            {
                var num = i + 3;

                #region DATE
                worksheet.Cells[$"A{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                // The format "dd/mm/yyyy - dddd" shows a two-digit day, two-digit month and
                // four-digit year separated by slashes, then a dash and the full weekday name.
                // Excel reads mm after dd as month, not minutes. The format only changes cells
                // that hold date values, and text is shown unchanged.
                worksheet.Cells[$"A{num}"].Style.Numberformat.Format = "dd/mm/yyyy - dddd";
                #endregion

                #region TOTAL WORDS
                worksheet.Cells[$"B{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region TOTAL URL
                worksheet.Cells[$"C{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region UNIQUE WORDS
                worksheet.Cells[$"D{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion
            }

            var bytes = package.GetAsByteArray();

            var base64 = Convert.ToBase64String(bytes);

            return base64;
        }
        #endregion

        #region TOP 100

        /// <summary>
        /// The sheet is named for a top 100, but this method does not cap the list. Every item gets
        /// a styled row, so 250 items style rows 3 to 252.
        /// </summary>
        public static string UrlList(List<UrlList> list)
        {
            ExcelPackage package = new ExcelPackage();

            var worksheet = HelperExcel.ExportExcel(list, package, "Top 100 Notícias");

            for (int i = 0; i < list.Count; i++)
            {
                var num = i + 3;

                #region MEDIA
                // Columns A and B are left-aligned text, and C through E use the grouped
                // whole-number format.
                worksheet.Cells[$"A{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region ID
                worksheet.Cells[$"B{num}"].Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;
                #endregion

                #region TOTAL WORDS
                worksheet.Cells[$"C{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region TOTAL URL
                worksheet.Cells[$"D{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion

                #region UNIQUE WORDS
                worksheet.Cells[$"E{num}"].Style.Numberformat.Format = "* #,##0";
                #endregion
            }

            // As in every method here, serialization runs only after the loop has styled all the
            // rows.
            var bytes = package.GetAsByteArray();

            var base64 = Convert.ToBase64String(bytes);

            return base64;
        }
        #endregion

    }
}
