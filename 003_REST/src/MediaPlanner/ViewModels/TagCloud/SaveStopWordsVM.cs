/*
 * Carries four separate change sets, adds and removes for StopWordVM and TempStopWordVM entries.
 * Each one is null unless it is set.
 */
using System.Collections.Generic;

namespace REST.MediaPlanner.ViewModels.TagCloud
{
    public class SaveStopWordsVM
    {
        public IEnumerable<StopWordVM> AddStopWord { get; set; }
        public IEnumerable<StopWordVM> RemoveStopWord { get; set; }
        public IEnumerable<TempStopWordVM> AddTempStopWord { get; set; }
        public IEnumerable<TempStopWordVM> RemoveTempStopWord { get; set; }
    }
}
