using Entities._Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Services.Helpers
{
    public class MapHelper
    {
        /// <summary>
        /// Groups rows by Key and sums their metrics, so each key ends up as one entry in every map
        /// series. Keys are lowercased before grouping, so "SP" and "sp" are summed into one entry.
        /// </summary>
        public static async Task AddAllMetricMap(MapModel mapDevice, IEnumerable<MapDbModel> mapList)
        {
            var map = mapList.GroupBy(g => g.Key?.ToLower()).Select(x => new MapDbModel
            {
                Key = x.Key,
                IdDeviceType = (int)DeviceTypeEnum.Web,
                PageViews = x.Sum(g => g.PageViews),
                UniqueBrowsers = x.Sum(g => g.UniqueBrowsers),
                Sessions = x.Sum(g => g.Sessions)
            }).ToList();

            // Awaited one at a time, so the entries are added to the lists in group order.
            foreach (var m in map)
            {
                await AddDevicesMetricMap(mapDevice, m);
            }
        }

        /// <summary>
        /// Adds one entry to each of the three series, so all three lists stay the same length and
        /// in the same order. The method never awaits anything.
        /// </summary>
        public static async Task AddDevicesMetricMap(MapModel mapDevice, MapDbModel map)
        {
            // Throws if Key is null.
            var key = map.Key.ToLower();

            // Sessões
            mapDevice.Sessions.Data.Add(new MapData
            {
                Key = key,
                Value = map.Sessions
            });

            // Visualizações
            mapDevice.PageViews.Data.Add(new MapData
            {
                Key = key,
                Value = map.PageViews
            });

            // Navegador Único
            mapDevice.UniqueBrowsers.Data.Add(new MapData
            {
                Key = key,
                Value = map.UniqueBrowsers
            });
        }
    }
}
