/*
 * A portal user as AccountServices reads it: company and user ids and names, email, optional
 * profile and access ids with their names, a trial flag, the registration time and a nullable
 * LastAccess. AccountServices.FetchInfo fills Permissions before it reads the company details.
 */
using System;

namespace Entities._Shared
{
    public class User
    {
        public int IdCompany { get; set; }
        public int IdUsername { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public int? IdProfile { get; set; }
        public string Profile { get; set; }
        public bool IsTrial { get; set; }
        public DateTime Registered { get; set; }
        public DateTime? LastAccess { get; set; }
        public int? IdProfileAccess { get; set; }
        public string ProfileAccess { get; set; }
        public string Company { get; set; }
        public string CompanyPermissions { get; set; }
        public string Permissions { get; set; }
        public int? IdAccess { get; set; }
        public string Access { get; set; }
        public string Status { get; set; }
    }
}
