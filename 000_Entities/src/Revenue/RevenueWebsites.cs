using System.Collections.Generic;

namespace Entities.Revenue
{
    /// <summary>
    /// One Company with its websites; both start as new empty objects, so neither is null on
    /// construction.
    /// </summary>
    public class RevenueWebsites
    {
        public Company Company { get; set; } = new Company();
        public List<Website> ListWebsites { get; set; } = new List<Website>();
    }
}
