/*
 * Bundles ExportWebRevenueVM rows with a title and period, matching ExportExcel's list, name and
 * period arguments.
 */
using System.Collections.Generic;

namespace REST.MediaPlanner.ViewModels
{
    public class ExportWebObjRevenueVM
    {
        public List<ExportWebRevenueVM> listRevenue { get; set; }
        public string title { get; set; }
        public string period { get; set; }
    }
}
