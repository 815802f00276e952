/*
 * One entry: Text with a long Weight, a Link string and a Date.
 */
using System;

namespace REST.MediaPlanner.ViewModels.TagCloud
{
    public class TagCloudVM
    {
        public string Text { get; set; }
        public long Weight { get; set; }
        public string Link { get; set; }
        public DateTime Date { get; set; } 
    }
}
