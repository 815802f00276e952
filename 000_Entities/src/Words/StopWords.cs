/*
 * One stop word with the time it was last updated.
 */
using System;

namespace Entities.Words
{
    public class StopWords
    {
        public string StopWord { get; set; }
        public DateTime LastUpdate { get; set; }
    }
}
