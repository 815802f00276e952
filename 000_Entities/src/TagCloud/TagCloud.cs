/*
 * One word's page-view count for a date, with an Active flag.
 */
using System;

namespace Entities.TagCloud
{
    public class TagCloud
    {
        public DateTime Date { get; set; }
        public string Word { get; set; }
        public long PageViews { get; set; }
        public bool Active { get; set; }
    }
}
