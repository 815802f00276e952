/*
 * Flat row with menu topic, system, parent, profile and area ids and names, plus a description and
 * a uri.
 */
namespace Entities._Shared
{
    public class MenuProfileArea
    {
        public int idMenuTopic { get; set; }
        public string system { get; set; }
        public int idSystem { get; set; }
        public string description { get; set; }
        public string uri { get; set; }
        public int idParent { get; set; }
        public int idProfile { get; set; }
        public string Profile { get; set; }
        public int idArea { get; set; }
    }
}
