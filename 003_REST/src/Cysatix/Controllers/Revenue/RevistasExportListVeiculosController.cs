/*
 * Hands the posted Revistas vehicle list, title and period to HelperExcel.ExportExcel to build a
 * workbook in memory. It serializes the package and returns its bytes Base64-encoded for the
 * client to decode.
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
    public class RevistasExportListVeiculosController : ApiController
    {
        public string Post(ExportObjListVeiculosVM obj)
        {
            ExcelPackage p = new ExcelPackage();

            HelperExcel.ExportExcel(obj.list, p, obj.title, obj.period);

            byte[] data = p.GetAsByteArray();

            string result = Convert.ToBase64String(data);

            return result;
        }

    }
}
