/*
 * Page views, unique browsers and sessions for one word on one device.
 */
namespace Entities.Words
{
    public class WordList
    {
        public string Word { get; set; }
        public string Device { get; set; }
        public long PageViews { get; set; }
        public long UniqueBrowsers { get; set; }
        public long Sessions { get; set; }
    }
}
