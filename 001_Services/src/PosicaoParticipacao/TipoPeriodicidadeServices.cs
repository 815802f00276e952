/*
 * Returns the shared TipoPeriodicidade sequence, read through the PosicaoParticipacao
 * TipoPeriodicidadeRepository created in the constructor, unchanged and without caching.
 */
using System.Collections.Generic;
using Repository.PosicaoParticipacao;


namespace Services.PosicaoParticipacao
{
    public class TipoPeriodicidadeServices
    {
        private TipoPeriodicidadeRepository _tipoPeriodicidadeRepository;
        public TipoPeriodicidadeServices()
        {
            _tipoPeriodicidadeRepository = new TipoPeriodicidadeRepository();
        }
        
        public IEnumerable<Entities._Shared.TipoPeriodicidade> Get()
        {
            return _tipoPeriodicidadeRepository.Get();
        }
    }
}
