/*
 * One company's revenue figures for a period. It holds four separate period dates, a website
 * count, page-view ranges, page views and float values for page views, vehicle, man hours and
 * totals. An Increase flag, a Bonus string and a NewWebsite flag complete it.
 */
using System;

namespace Entities.Revenue
{
    public class CompanyRevenueWebsite
    {
        public int IdInstitute { get; set; }
        public int IdCompany { get; set; }
        public string Company { get; set; }
        public DateTime PeriodRevenue { get; set; }
        public DateTime PeriodAuditService { get; set; }
        public DateTime PeriodWebsiteBilled { get; set; }
        public DateTime PeriodRangeChanged { get; set; }
        public int QttWebsites { get; set; }
        /// <summary>
        /// Ranges and values come in plain and Billed pairs, so billed figures are kept apart and
        /// may differ.
        /// </summary>
        public int RangePageViews { get; set; }
        public int RangePageViewsBilled { get; set; }
        public long pageViews { get; set; }
        public float ValuePageViews { get; set; }
        public float ValuePageViewsBilled { get; set; }
        public float ValueVehicle { get; set; }
        public float ValueManHour { get; set; }
        /// <summary>
        /// All money values are float, so sums carry binary rounding; 0.1, for example, is not
        /// stored exactly.
        /// </summary>
        public float ValueTotal { get; set; }
        public float ValueTotalBilled { get; set; }
        /// <summary>
        /// Increase is bool?, so null stays apart from true and false.
        /// </summary>
        public bool? Increase { get; set; }
        public string Bonus { get; set; }
        public bool NewWebsite { get; set; }
    }
}
