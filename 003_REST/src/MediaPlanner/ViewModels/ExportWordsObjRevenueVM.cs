/*
 * Holds ExportWordsRevenueVM rows with a title and a float total, and unlike its siblings carries
 * no period.
 */
using System.Collections.Generic;

namespace REST.MediaPlanner.ViewModels
{
    public class ExportWordsObjRevenueVM
    {
        public List<ExportWordsRevenueVM> listRevenue { get; set; }
        public string title { get; set; }
        public float total { get; set; }

    }
}
