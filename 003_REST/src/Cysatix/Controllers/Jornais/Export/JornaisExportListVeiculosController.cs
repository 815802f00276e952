/*
 * Builds an Excel workbook from the posted ExportJornaisListVeiculosVM rows, title and period, and
 * returns it as a Base64 string.
 */
using OfficeOpenXml;
using REST.MediaPlanner.Infrastructure;
using REST.MediaPlanner.ViewModels.Jornais;
using System;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Jornais.Export;

[EnableCors(origins: "*", headers: "*", methods: "*")]
public class JornaisExportListVeiculosController : ApiController
{
    #region Constructor
    #endregion Constructor


    #region Methods
    /// <summary>
    /// If the body is missing, obj is null and reading obj.list throws, so the caller gets an error
    /// response instead of a file.
    /// </summary>
    public string Post(ExportObjListVeiculosVM obj)
    {
        var package = new ExcelPackage();

        HelperExcel.ExportExcel<ExportJornaisListVeiculosVM>(obj.list, package, obj.title, obj.period);

        return Convert.ToBase64String(package.GetAsByteArray());
    }
    #endregion Methods
}
