/*
 * A stop word with its id and a Date, unlike StopWord.
 */
using System;

namespace Entities.TagCloud
{
    public class TempStopWord
    {
        public int IdTempStopWord { get; set; }
        public string Word { get; set; }
        public DateTime Date { get; set; }
    }
}
