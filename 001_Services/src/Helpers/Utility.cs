using System;

namespace Services.Helpers
{
    public class Utility
    {
        /// <summary>
        /// Counts how often the given day falls between start and end, both included. Monday 1st to
        /// Monday 15th gives 2 full weeks and a remainder of 0, then one more because end is that
        /// day, so 3.
        /// </summary>
        public static int CountDays(DayOfWeek day, DateTime start, DateTime end)
        {
            TimeSpan ts = end - start; // Total duration 
            int count = (int)Math.Floor(ts.TotalDays / 7); // Number of whole weeks
            // Dropping the fraction means times of day can change the count by one.
            int remainder = (int)(ts.TotalDays % 7);         // Number of remaining days
            int sinceLastDay = (int)(end.DayOfWeek - day);   // Number of days since last [day]
            if (sinceLastDay < 0) sinceLastDay += 7;         // Adjust for negative days since last [day]

            // If the days in excess of an even week are greater than or equal to the number days since the last named day, then it count as an additional occurrence.
            if (remainder >= sinceLastDay) count++;

            return count;
        }

        /// <summary>
        /// Gerar ID 
        /// </summary>
        /// <returns></returns>
        public static string GenarateId()
        {
            return Guid.NewGuid().ToString("N");
        }
    }
}
