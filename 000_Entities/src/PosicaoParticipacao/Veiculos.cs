/*
 * Vehicle option that pairs an integer idVeiculo with its name.
 */
namespace Entities.PosicaoParticipacao
{
    public class Veiculos
    {
        public int idVeiculo { get; set; }
        public string veiculo { get; set; }
    }
}
