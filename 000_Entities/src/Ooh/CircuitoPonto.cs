/*
 * One point's row per day that pairs code, point, player and Setor names with planned and realised
 * counts, two decimal percentages and a double price.
 */
namespace Entities.Ooh
{
    public class CircuitoPonto
    {
        public string DiaOrdenacao { get; set; }
        public string Dia { get; set; }
        public string Codigo { get; set; }
        public string Ponto { get; set; }
        public string Player { get; set; }
        public string Setor { get; set; }
        public int TelasPrevisto { get; set; }
        public int Previsto { get; set; }
        public int TelasRealizado { get; set; }
        public int Realizado { get; set; }
        /// <summary>
        /// Percentual and PercentualTelas are decimal while Preco is double, so mixing them needs
        /// an explicit cast.
        /// </summary>
        public decimal Percentual { get; set; }
        public decimal PercentualTelas { get; set; }
        public double Preco { get; set; }
    }
}
