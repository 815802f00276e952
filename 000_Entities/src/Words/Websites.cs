/*
 * Page views, unique browsers and sessions for one website and its id.
 */
namespace Entities.Words
{
    public class Websites
    {
        public int IdWebsite { get; set; }
        public string Website { get; set; }
        public long PageViews { get; set; }
        public long UniqueBrowsers { get; set; }
        public long Sessions { get; set; }
    }
}
