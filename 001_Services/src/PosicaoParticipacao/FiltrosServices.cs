/*
 * Sends a Filtros object to a FiltrosRepository created in the constructor and returns its
 * ResultadoRelatorio unchanged, adding no validation.
 */
using Entities.PosicaoParticipacao;
using Repository.PosicaoParticipacao;

namespace Services.PosicaoParticipacao
{
    public class FiltrosServices
    {
        private FiltrosRepository _filtrosRepository;

        public FiltrosServices()
        {
            _filtrosRepository = new FiltrosRepository();
        }

        public ResultadoRelatorio Post(Filtros filtros)
        {
            return _filtrosRepository.Post(filtros);
        }
    }
}
