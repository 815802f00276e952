/*
 * Links a user to a company with a Permission flag and its text; DateRequest is always set, while
 * DatePermission is nullable and may stay empty.
 */
using System;

namespace Entities.Words
{
    public class Buyer
    {
        public int IdCompany { get; set; }
        public string Company { get; set; }
        public int IdUser { get; set; }
        public string Username { get; set; }
        public string Email { get; set; }
        public bool Permission { get; set; }
        public string PermissionDescription { get; set; }
        public DateTime DateRequest { get; set; }
        public DateTime? DatePermission { get; set; }
    }
}
