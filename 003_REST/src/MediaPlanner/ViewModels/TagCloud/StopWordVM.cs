/*
 * An Id and Text pair, and TempStopWordVM adds a Date to this shape.
 */
namespace REST.MediaPlanner.ViewModels.TagCloud
{
    public class StopWordVM
    {
        public int Id { get; set; }
        public string Text { get; set; }
    }
}
