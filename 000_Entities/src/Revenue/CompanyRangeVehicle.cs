/*
 * One per-platform entry valid from StartPeriod to an optional EndPeriod, pairing an integer
 * Vehicle with a float Value.
 */
using System;

namespace Entities.Revenue
{
    public class CompanyRangeVehicle
    {
        public int IdCompanyRangeVehicle { get; set; }
        public int IdPlataform { get; set; }
        public DateTime StartPeriod { get; set; }
        public DateTime? EndPeriod { get; set; }
        public int Vehicle { get; set; }
        public float Value { get; set; }
    }
}
