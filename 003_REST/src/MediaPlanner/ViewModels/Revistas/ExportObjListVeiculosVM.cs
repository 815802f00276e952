/*
 * Wraps ExportRevistasListVeiculosVM rows with a title and period string.
 */
using System.Collections.Generic;

namespace REST.MediaPlanner.ViewModels.Revistas
{
    public class ExportObjListVeiculosVM
    {
        public List<ExportRevistasListVeiculosVM> list { get; set; }
        public string title { get; set; }
        public string period { get; set; }
    }
}
