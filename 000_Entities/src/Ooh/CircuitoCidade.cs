/*
 * Holds per-city circuit figures: a string id, UF and city, planned and realized screens and
 * counts, a double Preco and a decimal Percentual.
 */
namespace Entities.Ooh
{
    public class CircuitoCidade
    {
        /// <summary>
        /// This constructor must be declared explicitly, because the copy constructor removes the
        /// implicit parameterless one.
        /// </summary>
        public CircuitoCidade()
        {
        }

        /// <summary>
        /// Copies all nine properties, which are strings or value types, so the new object shares
        /// no mutable state with the source. A property added later must be copied here too, and a
        /// null argument throws NullReferenceException.
        /// </summary>
        public CircuitoCidade(CircuitoCidade cidade)
        {
            Id = cidade.Id;
            Uf = cidade.Uf;
            Cidade = cidade.Cidade;
            TelasPrevisto = cidade.TelasPrevisto;
            Previsto = cidade.Previsto;
            TelasRealizado = cidade.TelasRealizado;
            Realizado = cidade.Realizado;
            Preco = cidade.Preco;
            Percentual = cidade.Percentual;
        }

        public string Id { get; set; }
        public string Uf { get; set; }
        public string Cidade { get; set; }
        public int TelasPrevisto { get; set; }
        public int Previsto { get; set; }
        public int TelasRealizado { get; set; }
        public int Realizado { get; set; }
        public double Preco { get; set; }
        public decimal Percentual { get; set; }
    }
}
