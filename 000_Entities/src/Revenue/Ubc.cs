using System;

namespace Entities.Revenue
{
    /// <summary>
    /// A float Value in force from StartPeriod to an optional EndPeriod; a null EndPeriod leaves
    /// the period without an end.
    /// </summary>
    public class Ubc
    {
        public int IdUbc { get; set; }
        public DateTime StartPeriod { get; set; }
        public DateTime? EndPeriod { get; set; }
        public float Value { get; set; }
    }
}
