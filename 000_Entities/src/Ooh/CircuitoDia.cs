/*
 * One day's row holding planned and realised counts for screens and totals, their two decimal
 * percentages and a double price.
 */
namespace Entities.Ooh
{
    public class CircuitoDia
    {
        public string Id { get; set; }
        /// <summary>
        /// DiaOrdenacao is a string, so sorting on it compares text, not numbers or dates.
        /// </summary>
        public string DiaOrdenacao { get; set; }
        public string Dia { get; set; }
        public int TelasPrevisto { get; set; }
        public int Previsto { get; set; }
        public int TelasRealizado { get; set; }
        public int Realizado { get; set; }
        public decimal Percentual { get; set; }
        public decimal PercentualTelas { get; set; }
        public double Preco { get; set; }
    }
}
