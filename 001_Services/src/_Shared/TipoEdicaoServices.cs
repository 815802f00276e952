/*
 * Returns all edition types straight from the repository.
 */
using Entities._Shared;
using Repository._Shared;
using System.Collections.Generic;

namespace Services._Shared
{
    public class TipoEdicaoServices
    {
        private TipoEdicaoRepository _tipoEdicaoRepository;

        public TipoEdicaoServices()
        {
            _tipoEdicaoRepository = new TipoEdicaoRepository();
        }

        /// <summary>
        /// Synchronous lookup with no filtering.
        /// </summary>
        public IEnumerable<TipoEdicao> Get()
        {
            return _tipoEdicaoRepository.Get();
        }
    }
}
