/*
 * Provides date helpers fixed to the pt-BR culture: a formatted current timestamp, and a week
 * range found by walking back to that culture's first weekday and numbered by its calendar.
 */
using Entities._Shared;
using System;
using System.Globalization;

namespace Repository.Common
{
    public static class Utils
    {
        static readonly CultureInfo _culture = CultureInfo.CreateSpecificCulture("pt-BR");

        public static string GetDateFormat
        {
            get { return DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"); }
        }

        public static Period GetPeriodOfWeek(this DateTime date)
        {
            // Steps back one day at a time, at most six steps. AddDays keeps the time of day, so
            // Start and End both carry the input's clock time.
            while (date.DayOfWeek != _culture.DateTimeFormat.FirstDayOfWeek)
            {
                date = date.AddDays(-1);
            }

            return new Period
            {
                Start = date,
                End = date.AddDays(6),
                Week = GetWeekNumber(date)
            };
        }

        public static int GetWeekNumber(DateTime dateTime)
        {
            return _culture.Calendar.GetWeekOfYear(dateTime, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Sunday);
        }
    }
}
