/*
 * Flat topic row with IdParent, unlike MenuTopics, which holds Children.
 */
namespace Entities._Shared
{
    public class Topics
    {
        public int IdMenuTopic { get; set; }
        public string Description { get; set; }
        public int IdParent { get; set; }
        public string Uri { get; set; }
    }
}
