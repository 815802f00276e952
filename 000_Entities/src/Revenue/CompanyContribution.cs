/*
 * One contribution entry valid from StartPeriod to an optional EndPeriod, with a float Value, a
 * ContributionOrder position, a name and a description.
 */
using System;

namespace Entities.Revenue
{
    public class CompanyContribution
    {
        public int IdCompanyContribution { get; set; }
        public DateTime StartPeriod { get; set; }
        public DateTime? EndPeriod { get; set; }
        public float Value { get; set; }
        public int ContributionOrder { get; set; }
        public string Contribution { get; set; }
        public string Description { get; set; }
    }
}
