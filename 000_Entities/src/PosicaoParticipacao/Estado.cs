/*
 * Holds a single integer geoEstado value.
 */
namespace Entities.PosicaoParticipacao
{
    public class Estado
    {
        public int geoEstado { get; set; }
    }
}
