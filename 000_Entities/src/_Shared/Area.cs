/*
 * Area row tied to a system by idSystem, with a description and a uri.
 */
namespace Entities._Shared
{
    public class Area
    {
        public int idArea { get; set; }
        public int idSystem { get; set; }
        public string description { get; set; }
        public string uri { get; set; }
    }
}
