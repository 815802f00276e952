/*
 * One week of an order: IdOrder, IdWeeklyOrder and IdWeek, the period from StartPeriod to
 * EndPeriod, the words and stop words as single strings, the flags Executed, RunReprocess and
 * RunNextHour, and run start and end times that stay null until set.
 */
using System;

namespace Entities.Words
{
    public class WeeklyOrder
    {
        public int Id { get; set; }
        public string IdOrder { get; set; }
        public string IdWeeklyOrder { get; set; }
        public int IdWeek { get; set; }
        public DateTime StartPeriod { get; set; }
        public DateTime EndPeriod { get; set; }
        public string Words { get; set; }
        public string StopWords { get; set; }
        public bool Executed { get; set; }
        public bool RunReprocess { get; set; }
        public bool RunNextHour { get; set; }
        public DateTime? RunStartDateTime { get; set; }
        public DateTime? RunEndDateTime { get; set; }
    }
}
