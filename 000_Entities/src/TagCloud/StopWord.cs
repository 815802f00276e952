/*
 * A stored stop word: its id and the word text.
 */
namespace Entities.TagCloud
{
    public class StopWord
    {
        public int IdStopWord { get; set; }
        public string Word { get; set; }
    }
}
