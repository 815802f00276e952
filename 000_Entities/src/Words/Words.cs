/*
 * One word with the time it was last updated.
 */
using System;

namespace Entities.Words
{
    public class Words
    {
        public string Word { get; set; }
        public DateTime LastUpdate { get; set; }
    }
}
