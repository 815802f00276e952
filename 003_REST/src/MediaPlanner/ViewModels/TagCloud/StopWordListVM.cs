/*
 * Returns both kinds of entry side by side. Neither collection is initialised.
 */
using System.Collections.Generic;

namespace REST.MediaPlanner.ViewModels.TagCloud
{
    public class StopWordListVM
    {
        public IEnumerable<StopWordVM> StopWord { get; set; }
        public IEnumerable<TempStopWordVM> TempStopWord { get; set; }
    }
}
