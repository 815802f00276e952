/*
 * A Start and End date range with its Week number.
 */
using System;

namespace Entities._Shared
{
    public class Period
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public int Week { get; set; }
    }
}
