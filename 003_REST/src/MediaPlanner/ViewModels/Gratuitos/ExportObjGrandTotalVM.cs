/*
 * Wraps a list of ExportGratuitosGrandTotalVM rows with a title and a period string.
 */
using System.Collections.Generic;

namespace REST.MediaPlanner.ViewModels.Gratuitos
{
    public class ExportObjGrandTotalVM
    {
        public List<ExportGratuitosGrandTotalVM> list { get; set; }
        public string title { get; set; }
        public string period { get; set; }
    }
}
