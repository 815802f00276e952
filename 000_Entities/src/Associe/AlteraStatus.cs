/*
 * Carries a Protocolo number together with a new status id and free-text notes.
 */
namespace Entities.Associe
{
    public class AlteraStatus
    {
        public long Protocolo { get; set; }
        public int IdAssocieStatus { get; set; }
        public string Observacoes { get; set; }
    }
}
