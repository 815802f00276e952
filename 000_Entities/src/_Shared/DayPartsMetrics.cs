/*
 * One metrics row for an hour of the day, a day part and a device; DaypartsList sums these rows by
 * IdDeviceType.
 */
namespace Entities._Shared
{
    public class DayPartsMetrics
    {
        public int HourDay { get; set; }
        public int IdDayPartType { get; set; }
        public string DayPart { get; set; }
        public int IdDeviceType { get; set; }
        public string Device { get; set; }
        public long PageViews { get; set; }
        public long UniqueBrowsers { get; set; }
        public long Sessions { get; set; }
    }
}
