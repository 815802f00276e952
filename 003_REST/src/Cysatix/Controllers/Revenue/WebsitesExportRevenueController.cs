using System;
using System.Linq;
using System.Web.Http;
using OfficeOpenXml;
using REST.MediaPlanner.ViewModels;
using REST.MediaPlanner.Infrastructure;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Revenue
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class WebsitesExportRevenueController : ApiController
    {
        [HttpPost]
        [Route("revenue/website/export")]
        public string WebsiteExport(ExportWebObjRevenueVM obj)
        {
            // Rows are sorted by Editora before writing, so the row formatting below lines up with
            // the sorted order the helper writes.
            var list = obj.listRevenue.OrderBy(a => a.Editora).ToList();

            ExcelPackage p = new ExcelPackage();

            ExcelWorksheet w = HelperExcel.ExportExcel(list, p, obj.title, string.Empty);

            // Data rows are styled assuming the helper places the first item on row 3 (no period
            // band); for example item 0 is row 3 and item 2 is row 5. Changing the helper's start
            // row requires changing this offset.
            for (int i = 0; i < list.Count; i++)
            {
                int row = i + 3;

                w.Cells["A" + row].Style.HorizontalAlignment = OfficeOpenXml.Style.ExcelHorizontalAlignment.Center;
                // Columns B, C and D hold currency values shown with the R$ symbol and two
                // decimals.
                w.Cells["B" + row].Style.Numberformat.Format = "R$ * #,###.00";
                w.Cells["D" + row].Style.Numberformat.Format = "R$ * #,###.00";
                w.Cells["C" + row].Style.Numberformat.Format = "R$ * #,###.00";
            }

            byte[] data = p.GetAsByteArray();

            string result = Convert.ToBase64String(data);

            return result;
        }
    }
}
