/*
 * One range entry per platform and period: an integer Range, a long Metric, a float Value and
 * float ManHour and ManHourSpecial. EndPeriod may be null.
 */
using System;

namespace Entities.Revenue
{
    public class CompanyRangeMetric
    {
        public int IdCompanyRangeMetric { get; set; }
        public int IdPlataform { get; set; }
        public DateTime StartPeriod { get; set; }
        public DateTime? EndPeriod { get; set; }
        public int Range { get; set; }
        public long Metric { get; set; }
        public float Value { get; set; }
        public float ManHour { get; set; }
        public float ManHourSpecial { get; set; }
    }
}
