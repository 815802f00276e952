/*
 * Wraps ExportGratuitosListPercentuaisVM rows with a title and period, the same shape that
 * ExportExcel's arguments take.
 */
using System.Collections.Generic;

namespace REST.MediaPlanner.ViewModels.Gratuitos
{
    public class ExportObjListPercentuaisVM
    {
        public List<ExportGratuitosListPercentuaisVM> list { get; set; }
        public string title { get; set; }
        public string period { get; set; }
    }
}
