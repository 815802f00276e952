/*
 * Traffic counts for a map Key and a device, with the device given both by id and by name.
 */
namespace Entities._Shared
{
    public class MapDbModel
    {
        public string Key { get; set; }
        public int IdDeviceType { get; set; }
        public string Device { get; set; }
        public long PageViews { get; set; }
        public long UniqueBrowsers { get; set; }
        public long Sessions { get; set; }
    }
}
