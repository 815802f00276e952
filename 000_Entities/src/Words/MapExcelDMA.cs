/*
 * Row of traffic counts per country, level-three area id and device, with no area names.
 */
namespace Entities.Words
{
    public class MapExcelDMA
    {
        public string Country { get; set; }
        public string IdAdminAreaLevel3 { get; set; }
        public string Device { get; set; }
        public long PageViews { get; set; }
        public long UniqueBrowsers { get; set; }
        public long Sessions { get; set; }
    }
}
