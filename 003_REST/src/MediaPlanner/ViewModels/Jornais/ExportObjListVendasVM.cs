/*
 * Wraps ExportJornaisListVendasVM rows with a title and period string.
 */
using System.Collections.Generic;

namespace REST.MediaPlanner.ViewModels.Jornais
{
    public class ExportObjListVendasVM
    {
        public List<ExportJornaisListVendasVM> list { get; set; }
        public string title { get; set; }
        public string period { get; set; }
    }
}
