/*
 * Request shape that pairs stop words to add with stop words to remove.
 */
using System.Collections.Generic;

namespace Entities.TagCloud
{
    public class SaveStopWords
    {
        public IEnumerable<StopWord> AddStopWord { get; set; }
        public IEnumerable<StopWord> RemoveStopWord { get; set; }
    }
}
