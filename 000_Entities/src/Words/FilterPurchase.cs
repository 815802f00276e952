/*
 * Filter with optional buyer and company ids and a required Period date.
 */
using System;

namespace Entities.Words
{
    public class FilterPurchase
    {
        public int? IdBuyer { get; set; }
        public int? IdCompany { get; set; }
        public DateTime Period { get; set; }
    }
}
