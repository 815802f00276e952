/*
 * A consolidated billing summary that pairs a campaign count with a decimal total value.
 */
namespace Entities.Ooh
{
    public class FaturamentoConsolidadoOoh
    {
        public int QtdCampanhas { get; set; }
        public decimal ValorTotal { get; set; }
    }
}
