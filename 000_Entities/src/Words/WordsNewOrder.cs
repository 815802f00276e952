/*
 * A new word order held as one object: buyer, company and title details, the purchase time and
 * type, the chosen and rejected words, the user ids, the weeks with their weekly orders, an update
 * count with a nullable LastUpdate, and two amounts.
 */
using System;
using System.Collections.Generic;
using Entities._Shared;

namespace Entities.Words
{
    public class WordsNewOrder
    {
        /// <summary>
        /// IdOrder is a Guid here, while WeeklyOrder and WordsOrder keep it as a string.
        /// </summary>
        public Guid IdOrder { get; set; }
        public int IdCompany { get; set; }
        public string Company { get; set; }
        public int IdBuyer { get; set; }
        public string Buyer { get; set; }
        public string Email { get; set; }
        public string Title { get; set; }
        public DateTime PurchaseTime { get; set; }
        public int PurchaseType { get; set; }
        public bool IsWeekly { get; set; }
        public DateTime? LastUpdate { get; set; }
        public int QtdUpdate { get; set; }
        public string Confirmation { get; set; }
        public int[] UsersList { get; set; }
        public string[] WordsList { get; set; }
        public string[] WordsRejectedList { get; set; }
        public IEnumerable<Period> WeeksList { get; set; }
        public IEnumerable<WeeklyOrder> WeeklyOrderList { get; set; }
        public double Amount { get; set; }
        public double AmountWeek { get; set; }
    }
}
