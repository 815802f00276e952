using System.Collections.Generic;

namespace Entities.Revenue
{
    /// <summary>
    /// A NotBilled flag and the company revenue rows; the list starts empty rather than null.
    /// </summary>
    public class Revenue
    {
        public bool NotBilled { get; set; }
        public List<CalcCompanyRevenue> ListCompanies { get; set; } = new List<CalcCompanyRevenue>();
    }
}
