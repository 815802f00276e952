/*
 * Company record: institute and company ids, names, address and contact fields, a Json string,
 * LastDay, a website count, page views and a float Bonus.
 */
using System;

namespace Entities.Revenue
{
    public class Company
    {
        public int IdInstitute { get; set; }
        public int IdCompany { get; set; }
        /// <summary>
        /// company and Name are separate members; C# is case-sensitive, so company never collides
        /// with the Company type, and nothing keeps the two names in step.
        /// </summary>
        public string company { get; set; }
        public string Name { get; set; }
        public string CorporateName { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public int? IdGeoCountry { get; set; }
        public string PostCode { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Json { get; set; }
        public DateTime LastDay { get; set; }
        public int QttWebsites { get; set; }
        /// <summary>
        /// long, so page-view totals above the int limit of 2,147,483,647 still fit.
        /// </summary>
        public long pageViews { get; set; }
        public float Bonus { get; set; }
    }
}
