/*
 * Returns the shared TipoPeriodicidade sequence through the Revistas TipoPeriodicidadeRepository
 * created in the constructor, passed through unchanged.
 */
using System.Collections.Generic;

namespace Services.Revistas
{
    public class TipoPeriodicidadeServices
    {
        private Repository.Revistas.TipoPeriodicidadeRepository  _tipoPeriodicidadeRepository;

        public TipoPeriodicidadeServices()
        {
            _tipoPeriodicidadeRepository = new Repository.Revistas.TipoPeriodicidadeRepository();
        }

        public IEnumerable<Entities._Shared.TipoPeriodicidade> Get()
        {
            return _tipoPeriodicidadeRepository.Get();
        }
    }
}
