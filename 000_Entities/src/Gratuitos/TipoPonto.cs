/*
 * Pairs an integer tipo ponto id with its description.
 */
namespace Entities.Gratuitos
{
    public class TipoPonto
    {
        public int idTipoPonto { get; set; }
        public string descricaoTipoPonto { get; set; }
    }
}
