/*
 * Wraps a list of MapData that starts as an empty list.
 */
using System.Collections.Generic;

namespace Entities._Shared
{
    public class MapSerie
    {
        public List<MapData> Data { get; set; } = new List<MapData>();
    }
}
