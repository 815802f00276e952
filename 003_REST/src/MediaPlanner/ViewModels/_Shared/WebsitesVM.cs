/*
 * When exported through CreateDataTable, the three long columns take their DisplayName text as the
 * header, and Website keeps its property name.
 */
using System.ComponentModel;

namespace REST.MediaPlanner.ViewModels._Shared
{
    public class WebsitesVM
    {
        public string Website { get; set; }

        [DisplayName("Page Impressions")]
        public long PageViews { get; set; }

        [DisplayName("Unique Browsers")]
        public long UniqueBrowsers { get; set; }

        [DisplayName("Sessions")]
        public long Sessions { get; set; }
    }
}
