/*
 * One time-of-day row of counts, prices and percentages, with a read-only text form of Hora.
 */
using System;

namespace Entities.Ooh
{
    public class CircuitoDayParts
    {
        public TimeSpan Hora { get; set; }
        /// <summary>
        /// The escaped colon stays literal, and days and seconds are dropped, so a Hora of
        /// 1.02:05:30 renders as "02:05".
        /// </summary>
        public string HoraFormatada => Hora.ToString(@"hh\:mm");
        public int Realizado { get; set; }
        public decimal Percentual { get; set; }
        public double Preco { get; set; }
        public decimal PrecoPercentual { get; set; }
        public int MaxPrevistoNoDia { get; set; }
        public decimal PercentualMaxPrevistoNoDia { get; set; }
    }
}
