/*
 * Row of page views, unique browsers and sessions per country, level-one area and device, with the
 * area's short and long names.
 */
namespace Entities.Words
{
    public class MapExcelState
    {
        public string Country { get; set; }
        public string AdminAreaLevel1ShortName { get; set; }
        public string AdminAreaLevel1LongName { get; set; }
        public string Device { get; set; }
        public long PageViews { get; set; }
        public long UniqueBrowsers { get; set; }
        public long Sessions { get; set; }
    }
}
