/*
 * Status option whose string id has the same type as the Filtros.status entries.
 */
namespace Entities.PosicaoParticipacao
{
    public class Status
    {
        public string idStatus { get; set; }
        public string descricaoStatus { get; set; }
    }
}
