/*
 * Report option with a string id and a string description.
 */
namespace Entities.PosicaoParticipacao
{
    public class Relatorio
    {
        public string idRelatorio { get; set; }
        public string descricaoRelatorio { get; set; }
    }
}
