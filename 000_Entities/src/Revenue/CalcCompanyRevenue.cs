/*
 * Extends CompanyRevenueWebsite with the previous Increase pair and a Css string.
 */
namespace Entities.Revenue
{
    public class CalcCompanyRevenue : CompanyRevenueWebsite
    {
        public Increase PreviousIncrease { get; set; }
        public string Css { get; set; }
    }
}
