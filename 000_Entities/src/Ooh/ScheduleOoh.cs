/*
 * One scheduled date with an optional campaign id and name, and the number of points on it.
 */
using System;

namespace Entities.Ooh
{
    public class ScheduleOoh
    {
        public DateTime DateSchedule { get; set; }
        public int? IdCampaign { get; set; }
        public string Campaign { get; set; }
        public int QttPoints { get; set; }
    }
}
