/*
 * Per-device totals of page views, unique browsers and sessions, all held as long.
 */
namespace Entities.Words
{
    public class GrandTotal
    {
        public string Device { get; set; }
        public long PageViews { get; set; }
        public long UniqueBrowsers { get; set; }
        public long Sessions { get; set; }
    }
}
