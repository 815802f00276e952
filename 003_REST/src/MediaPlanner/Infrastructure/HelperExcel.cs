/*
 * Turns a list of objects into a styled worksheet. CreateDataTable builds one typed column per
 * public property of T and one row per item. ExportExcel adds a sheet to the caller's package,
 * writes an optional period banner and a title banner, styles a filtered header row, and loads the
 * table beneath it. Both methods read typeof(T).GetProperties(), so colCount matches the table's
 * column count. Nothing is saved here, because the caller owns the package.
 */
using OfficeOpenXml;
using System.Linq;
using OfficeOpenXml.Style;
using System.Drawing;
using System.Collections.Generic;
using System.Reflection;
using System;
using System.ComponentModel.DataAnnotations;
using System.Data;

namespace REST.MediaPlanner.Infrastructure
{

    public static class HelperExcel

    {
        /// <summary>
        /// If two properties resolve to the same header, Columns.Add throws DuplicateNameException.
        /// An empty list gives a table with columns but no rows.
        /// </summary>
        static DataTable CreateDataTable<T>(IEnumerable<T> list)
        {
            PropertyInfo[] info = typeof(T).GetProperties();
            var table = new DataTable();

            foreach (var prop in info)
            {
                var nameColumn = prop.Name;
                // The header comes from the first constructor argument of the first attribute whose
                // first argument is a string, so DisplayName("Page Impressions") gives "Page Impressions".
                // Other attributes are skipped.
                var attribute = prop.CustomAttributes.FirstOrDefault(a => a.ConstructorArguments.Count > 0 && a.ConstructorArguments[0].Value is string);
                if (attribute != null)
                {
                    nameColumn = attribute.ConstructorArguments[0].Value.ToString();
                }

                // Nullable<T> is unwrapped because DataColumn rejects nullable types, so an int?
                // property becomes an int column.
                table.Columns.Add(new DataColumn(nameColumn, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType));
            }

            foreach (T entity in list)
            {
                object[] values = new object[info.Length];

                for (int i = 0; i < info.Length; i++)
                {
                    values[i] = info[i].GetValue(entity);
                }

                table.Rows.Add(values);
            }

            return table;
        }

        public static ExcelWorksheet ExportExcel<T>(List<T> list, ExcelPackage pck, string name, string period = null)
        {
            ExcelWorksheet sheet1 = pck.Workbook.Worksheets.Add(name);
            var lista = CreateDataTable(list);
            Type type = typeof(T);

            int rowCount = 1;
            int colCount = type.GetProperties().Count();

            ExcelRange header;
            ExcelRange Rng = sheet1.Cells[rowCount, 1];

            // With a period, row 1 holds it and rowCount reaches 3, so row 2 stays blank and the
            // title lands on row 3. Without one, rowCount goes 1, 0, 1 and the title takes row 1.
            if (!string.IsNullOrEmpty(period))
            {
                Rng.LoadFromText(period);

                header = sheet1.Cells[rowCount, 1, rowCount, colCount];
                header.Merge = true;
                header.Style.Font.Bold = true;
                header.Style.Fill.PatternType = ExcelFillStyle.Solid;
                header.Style.Font.Color.SetColor(Color.White);
                header.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
                header.Style.Fill.BackgroundColor.SetColor(Color.FromArgb(79, 129, 189));

                rowCount++;
            }
            else
            {
                rowCount--;
            }

            rowCount++;

            Rng = sheet1.Cells[rowCount, 1];
            // The sheet name also serves as the title text.
            Rng.LoadFromText(name);


            var header1 = sheet1.Cells[rowCount, 1, rowCount, colCount];
            header1.Merge = true;
            header1.Style.Font.Bold = true;
            header1.Style.Fill.PatternType = ExcelFillStyle.Solid;
            header1.Style.Font.Color.SetColor(Color.White);
            header1.Style.HorizontalAlignment = ExcelHorizontalAlignment.Center;
            header1.Style.Fill.BackgroundColor.SetColor(Color.FromArgb(79, 129, 189));

            // rowCount is now the header row. The first-column range runs from it down Rows.Count
            // more rows, so it covers the header and the data.
            rowCount++;

            // text align on 1st column
            var firstColumn = sheet1.Cells[rowCount, 1, rowCount + lista.Rows.Count, 1];
            firstColumn.Style.HorizontalAlignment = ExcelHorizontalAlignment.Left;

            // LoadFromDataTable with true writes the column names into this same row, so the
            // styling and autofilter apply to them.
            header = sheet1.Cells[rowCount, 1, rowCount, colCount];
            header.AutoFilter = true;
            header.Style.Font.Bold = true;
            header.Style.Fill.PatternType = ExcelFillStyle.Solid;
            header.Style.Fill.BackgroundColor.SetColor(Color.FromArgb(79, 129, 189));
            header.Style.Font.Color.SetColor(Color.White);

            
            sheet1.Cells["A" + rowCount].LoadFromDataTable(lista, true);

            // Dimension is the used range after all writes, so autofit covers the banners, headers
            // and data.
            sheet1.Cells[sheet1.Dimension.Address].AutoFitColumns();

            return sheet1;

        }

    }
}
