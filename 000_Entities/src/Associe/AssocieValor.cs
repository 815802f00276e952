/*
 * Holds two single-precision rates and three lists of types from Entities.Revenue.
 */
using System.Collections.Generic;
using Entities.Revenue;

namespace Entities.Associe
{
    public class AssocieValor
    {
        public float ManHour { get; set; }
        public float ManHourSpecial { get; set; }
        /// <summary>
        /// Each list starts empty rather than null, so items can be added without a null check.
        /// </summary>
        public List<CompanyRangeMetric> CompanyRangeMetric { get; set; } = new List<CompanyRangeMetric>();
        public List<CompanyRangeVehicle> CompanyRangeVehicle { get; set; } = new List<CompanyRangeVehicle>();
        public List<CompanyContribution> CompanyContribution { get; set; } = new List<CompanyContribution>();
    }
}
