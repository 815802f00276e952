using System;

namespace Entities.Revenue
{
    /// <summary>
    /// Revenue query by a single Period date, a platform id and a company id.
    /// </summary>
    public class FilterRevenue
    {
        public DateTime Period { get; set; }
        public int IdPlataform { get; set; }
        public int IdCompany { get; set; }
    }
}
