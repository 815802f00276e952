/*
 * Fetches the Sobreposicao rows for a set of shared filters through a repository that the service
 * creates in its constructor.
 */
using Entities._Shared;
using Repository.Controladas;
using System.Collections.Generic;

namespace Services.Controladas
{
    /// <summary>
    /// Pass-through over SobreposicaoRepository.
    /// </summary>
    public class SobreposicaoServices
    {
        private SobreposicaoRepository _sobreposicaoRepository;

        public SobreposicaoServices()
        {
            _sobreposicaoRepository = new SobreposicaoRepository();
        }

        /// <summary>
        /// No checks here: Filtros and the result pass straight through.
        /// </summary>
        public IEnumerable<Sobreposicao> Post(Filtros filtros)
        {
            return _sobreposicaoRepository.Post(filtros);
        }
    }
}
