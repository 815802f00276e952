/*
 * Row for a system: idSystem, description, url and a hashKey string.
 */
namespace Entities._Shared
{
    public class Sistema
    {
        public int idSystem { get; set; }
        public string description { get; set; }
        public string url { get; set; }
        public string hashKey { get; set; }
    }
}
