/*
 * Query filter made of arrays, one per dimension: weekly orders, words, device type ids, and
 * country and area-level ids; it also holds a nested heat-map filter.
 */
namespace Entities.Words
{
    public class WordsFilter
    {
        public string[] IdWeeklyOrder { get; set; }
        public string[] Word { get; set; }
        public int[] IdDeviceType { get; set; }
        public string[] CountryShortName { get; set; }
        public string[] IdAdminAreaLevel1 { get; set; }
        public string[] IdAdminAreaLevel2 { get; set; }
        public string[] IdAdminAreaLevel3 { get; set; }
        public WordsHeatMapFilter WordsHeatMapFilter { get; set; }
    }
}
