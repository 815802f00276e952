/*
 * Stored order row: IdOrder as a string, the buyer id, description and order time, the flags
 * IsWeekly, Cancel, Confirmation and RunLastUpdate, an update count, a nullable LastUpdate and a
 * Status string; Confirmation is a bool here but a string in WordsNewOrder.
 */
using System;

namespace Entities.Words
{
    public class WordsOrder
    {
        public int Id { get; set; }
        public string IdOrder { get; set; }
        public int IdBuyer { get; set; }
        public string Description { get; set; }
        public DateTime OrderDateTime { get; set; }
        public bool IsWeekly { get; set; }
        public bool Cancel { get; set; }
        public int QttUpdate { get; set; }
        public DateTime? LastUpdate { get; set; }
        public bool Confirmation { get; set; }
        public bool RunLastUpdate { get; set; }
        public string Status { get; set; }
    }
}
