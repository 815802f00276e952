namespace Entities.Ooh
{
    /// <summary>
    /// Holds a circuit's id, description, counts of points and screens, Previsto and Realizado
    /// counts, and a decimal Percentual.
    /// </summary>
    public class Circuito
    {
        public int IdCircuito { get; set; }
        public string Descricao { get; set; }
        public int Pontos { get; set; }
        public int Telas { get; set; }
        public int Previsto { get; set; }
        public int Realizado { get; set; }
        public decimal Percentual { get; set; }
    }
}
