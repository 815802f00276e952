/*
 * Row of page views, unique browsers and sessions per country and device.
 */
namespace Entities.Words
{
    public class MapExcelCountry
    {
        public string Country { get; set; }
        public string Device { get; set; }
        public long PageViews { get; set; }
        public long UniqueBrowsers { get; set; }
        public long Sessions { get; set; }
    }
}
