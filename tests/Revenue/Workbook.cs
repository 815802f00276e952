using OfficeOpenXml;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Revenue
{
    /// <summary>Posts an export and opens the answered workbook: the first sheet's name and its non-empty rows, cells joined by "|".</summary>
    public static class Workbook
    {
        public static string[] Rows(string url, string json, out string sheetName)
        {
            var response = Api.Send(HttpMethod.Post, url, json);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            using (var package = new ExcelPackage(new MemoryStream(Convert.FromBase64String((string)Api.Json(response)))))
            {
                var sheet = package.Workbook.Worksheets.First();
                sheetName = sheet.Name;
                var end = sheet.Dimension.End;
                return Enumerable.Range(1, end.Row)
                    .Select(r => string.Join("|", Enumerable.Range(1, end.Column).Select(c => sheet.Cells[r, c].Text))).Where(r => r.Trim('|') != "").ToArray();
            }
        }
    }
}
