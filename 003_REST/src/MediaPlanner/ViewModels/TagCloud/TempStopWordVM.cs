/*
 * The same Id and Text as StopWordVM, plus a DateTime Date.
 */
using System;

namespace REST.MediaPlanner.ViewModels.TagCloud
{
    public class TempStopWordVM
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public DateTime Date { get; set; }
    }
}
