/*
 * Flat sheet row: an hour, one long count per device group, the Metric name and a WeekOrWeekend
 * label; the counts are not nullable here.
 */
namespace Entities._Shared
{
    public class DaypartsExcel
    {
        public int Hour { get; set; }
        public long Desktops { get; set; }
        public long Smartphones { get; set; }
        public long Tablets { get; set; }
        public long Others { get; set; }
        public long Suspicious { get; set; }
        public string Metric { get; set; }
        public string WeekOrWeekend { get; set; }
    }
}
