/*
 * A word-cloud entry and its page-view count.
 */
namespace Entities.Words
{
    public class WordCloudList
    {
        public string WordCloud { get; set; }
        public long PageViews { get; set; }
    }
}
