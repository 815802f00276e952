/*
 * One map point: a Key and its long Value.
 */
namespace Entities._Shared
{
    public class MapData
    {
        public string Key { get; set; }
        public long Value { get; set; }
    }
}
