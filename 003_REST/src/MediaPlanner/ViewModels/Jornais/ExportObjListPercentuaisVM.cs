/*
 * Wraps ExportJornaisListPercentuaisVM rows with a title and period string.
 */
using System.Collections.Generic;

namespace REST.MediaPlanner.ViewModels.Jornais
{
    public class ExportObjListPercentuaisVM
    {
        public List<ExportJornaisListPercentuaisVM> list { get; set; }
        public string title { get; set; }
        public string period { get; set; }
    }
}
