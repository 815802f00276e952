/*
 * Holds campaign totals.
 */
namespace Entities.Ooh
{
    public class CampanhaAnunciante
    {
        public string Campanha { get; set; }
        public int Realizado { get; set; }
        /// <summary>
        /// Percentual and PrecoPercentual are decimal while Preco is double, and C# needs an
        /// explicit cast to mix them.
        /// </summary>
        public decimal Percentual { get; set; }
        public double Preco { get; set; }
        public decimal PrecoPercentual { get; set; }
    }
}
