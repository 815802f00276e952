/*
 * Schedule query by user and date, with a Campaign flag and a campaign id; an unset id reads as
 * zero.
 */
using System;

namespace Entities.Ooh
{
    public class FilterScheduleOoh
    {
        public int IdUser { get; set; }
        public DateTime DateSchedule { get; set; }
        public bool Campaign { get; set; }
        public int IdCampaign { get; set; }
    }
}
