/*
 * Turns a posted grand-total list into an Excel workbook. It returns the workbook bytes as a
 * Base64 string, which can travel inside a JSON response.
 */
using OfficeOpenXml;
using REST.MediaPlanner.Infrastructure;
using REST.MediaPlanner.ViewModels.Jornais;
using System;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Jornais.Export;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class JornaisExportGrandTotalController : ApiController
{
    #region Constructor
    #endregion Constructor

    #region Methods
    public string Post(ExportObjGrandTotalVM obj)
    {
        var package = new ExcelPackage();

        // The helper fills the package in place from obj.list, using obj.title and obj.period. The
        // package must be filled before its bytes are read below.
        HelperExcel.ExportExcel<ExportJornaisGrandTotalVM>(obj.list, package, obj.title, obj.period);

        return Convert.ToBase64String(package.GetAsByteArray());
    }
    #endregion Methods
}
