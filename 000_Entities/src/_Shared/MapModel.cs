/*
 * Map figures for one DevicesType, set by the constructor, with three series that each start with
 * an empty Data list.
 */
namespace Entities._Shared
{
    public class MapModel
    {
        public MapModel(DevicesType device)
        {
            Device = device;
        }

        public DevicesType Device { get; set; }
        public MapSerie PageViews { get; set; } = new MapSerie();
        public MapSerie UniqueBrowsers { get; set; } = new MapSerie();
        public MapSerie Sessions { get; set; } = new MapSerie();
    }
}
