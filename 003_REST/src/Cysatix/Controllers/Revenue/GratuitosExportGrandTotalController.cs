/*
 * Passes the posted grand-total list, title and period to HelperExcel.ExportExcel, which fills a
 * new in-memory workbook. The workbook is then serialized and returned as a Base64 string for the
 * client to decode into a spreadsheet file.
 */
using System;
using System.Web.Http;
using OfficeOpenXml;
using REST.MediaPlanner.ViewModels.Gratuitos;
using REST.MediaPlanner.Infrastructure;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Revenue
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class GratuitosExportGrandTotalController : ApiController
    {
        public string Post(ExportObjGrandTotalVM obj)
        {
            ExcelPackage p = new ExcelPackage();

            HelperExcel.ExportExcel(obj.list, p, obj.title, obj.period);

            byte[] data = p.GetAsByteArray();

            string result = Convert.ToBase64String(data);

            return result;
        }
    }
}
