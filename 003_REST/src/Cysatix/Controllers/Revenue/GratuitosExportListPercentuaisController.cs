/*
 * Fills an in-memory workbook with the posted percentage list by way of HelperExcel.ExportExcel,
 * using the given title and period. It then serializes the package and returns its bytes
 * Base64-encoded, since the action's result is a string.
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
    public class GratuitosExportListPercentuaisController : ApiController
    {
        public string Post(ExportObjListPercentuaisVM obj)
        {
            ExcelPackage p = new ExcelPackage();

            HelperExcel.ExportExcel(obj.list, p, obj.title, obj.period);

            byte[] data = p.GetAsByteArray();

            string result = Convert.ToBase64String(data);

            return result;
        }

    }
}
