/*
 * A bonus for one company on one platform over a period, with float Value and Prefixed, an
 * Exchange flag and a note. EndPeriod is DateTime?, so a period can be stored without an end.
 */
using System;

namespace Entities.Revenue
{
    public class CompanyBonus
    {
        public int IdCompanyBonus { get; set; }
        public int IdPlataform { get; set; }
        public int IdCompany { get; set; }
        public DateTime StartPeriod { get; set; }
        public DateTime? EndPeriod { get; set; }
        public float Value { get; set; }
        public float Prefixed { get; set; }
        public bool Exchange { get; set; }
        public string Obs { get; set; }
    }
}
