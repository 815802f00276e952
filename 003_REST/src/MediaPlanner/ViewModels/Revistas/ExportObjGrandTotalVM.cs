/*
 * Wraps ExportRevistasGrandTotalVM rows with a title and period string.
 */
using System.Collections.Generic;

namespace REST.MediaPlanner.ViewModels.Revistas
{
    public class ExportObjGrandTotalVM
    {
        public List<ExportRevistasGrandTotalVM> list { get; set; }
        public string title { get; set; }
        public string period { get; set; }
    }
}
