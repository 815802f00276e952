/*
 * The same add-and-remove pair as SaveStopWords, but for dated TempStopWord entries.
 */
using System.Collections.Generic;

namespace Entities.TagCloud
{
    public class SaveTempStopWords
    {
        public IEnumerable<TempStopWord> AddTempStopWord { get; set; }
        public IEnumerable<TempStopWord> RemoveTempStopWord { get; set; }
    }
}
