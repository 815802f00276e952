/*
 * Lists all TipoPeriodicidade entries with no filter, synchronously, from a repository built with
 * each service instance.
 */
using Entities._Shared;
using Repository.Controladas;
using System.Collections.Generic;

namespace Services.Controladas
{
    /// <summary>
    /// Pass-through over TipoPeriodicidadeRepository.
    /// </summary>
    public class TipoPeriodicidadeServices
    {
        private TipoPeriodicidadeRepository _tipoPeriodicidadeRepository;

        public TipoPeriodicidadeServices()
        {
            _tipoPeriodicidadeRepository = new TipoPeriodicidadeRepository();
        }

        /// <summary>
        /// The sequence comes back as the repository returns it, and nothing is cached at this
        /// layer.
        /// </summary>
        public IEnumerable<TipoPeriodicidade> Get()
        {
            return _tipoPeriodicidadeRepository.Get();
        }
    }
}
