/*
 * Returns the movement types straight from the repository.
 */
using Entities.Jornais;
using Repository.Jornais;
using System.Collections.Generic;

namespace Services.Jornais
{
    public class TipoMovimentoServices
    {
        private TipoMovimentoRepository _tipoMovimentoRepository;

        public TipoMovimentoServices()
        {
            _tipoMovimentoRepository = new TipoMovimentoRepository();
        }

        /// <summary>
        /// Synchronous lookup with no filtering.
        /// </summary>
        public IEnumerable<TipoMovimento> Get()
        {
            return _tipoMovimentoRepository.Get();
        }
    }
}
