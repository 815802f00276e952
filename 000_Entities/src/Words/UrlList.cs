/*
 * Traffic counts for one page, identified by its Title and Url.
 */
namespace Entities.Words
{
    public class UrlList
    {
        public string Title { get; set; }
        public string Url { get; set; }
        public long PageViews { get; set; }
        public long UniqueBrowsers { get; set; }
        public long Sessions { get; set; }
    }
}
