/*
 * Links a vehicle name, a DateTime period and a certificate string.
 */
using System;

namespace Entities.Certificates
{
    public class Certificates
    {
        public string Vehicle { get; set; }
        public DateTime Period { get; set; }
        public string Certificate { get; set; }
    }
}
