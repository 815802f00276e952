/*
 * Writes the posted Revistas grand-total list into a new in-memory workbook through
 * HelperExcel.ExportExcel, with the supplied title and period. It then serializes the workbook and
 * returns its bytes as a Base64 string.
 */
using System;
using System.Web.Http;
using OfficeOpenXml;
using REST.MediaPlanner.Infrastructure;
using System.Web.Http.Cors;
using REST.MediaPlanner.ViewModels.Revistas;

namespace REST.Cysatix.Controllers.Revenue
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class RevistasExportGrandTotalController : ApiController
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
