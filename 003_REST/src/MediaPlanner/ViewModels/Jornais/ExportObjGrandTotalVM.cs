/*
 * Wraps ExportJornaisGrandTotalVM rows with a title and period string.
 */
using System.Collections.Generic;

namespace REST.MediaPlanner.ViewModels.Jornais
{
    public class ExportObjGrandTotalVM
    {
        public List<ExportJornaisGrandTotalVM> list { get; set; }
        public string title { get; set; }
        public string period { get; set; }
    }
}
