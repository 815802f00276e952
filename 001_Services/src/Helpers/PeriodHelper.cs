using Entities._Shared;
using System;
using System.Globalization;

namespace Services.Helpers
{
    public class PeriodHelper
    {
        /// <summary>
        /// Pega o período de uma semana baseado na data
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static Period GetPeriodOfWeek(DateTime date)
        {
            while (date.DayOfWeek != CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek)
            {
                date = date.AddDays(-1);
            }

            return new Period
            {
                Start = date,
                End = date.AddDays(6)
            };
        }

        /// <summary>
        /// Pega o período de um mês baseado na data
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static Period GetPeriodOfMonth(DateTime date)
        {
            var start = new DateTime(date.Year, date.Month, 1);
            var end = start.AddMonths(1).AddDays(-1);

            return new Period
            {
                Start = start,
                End = new DateTime(end.Year, end.Month, end.Day)
            };
        }
    }
}
