/*
 * One row per invalidation status id, with an indicator count and a realised count.
 */
namespace Entities.Ooh
{
    public class TotalRealizadoIndicador
    {
        public int IdStatusInvalidado { get; set; }
        public int QtdeIndicador { get; set; }
        public int Realizado { get; set; }
    }
}
