/*
 * Wraps ExportGratuitosListVeiculosVM rows with a title and period. The list is null until it is
 * assigned.
 */
using System.Collections.Generic;

namespace REST.MediaPlanner.ViewModels.Gratuitos
{
    public class ExportObjListVeiculosVM
    {
        public List<ExportGratuitosListVeiculosVM> list { get; set; }
        public string title { get; set; }
        public string period { get; set; }
    }
}
