/*
 * Returns all platforms straight from the repository.
 */
using Entities._Shared;
using Repository._Shared;
using System.Collections.Generic;

namespace Services._Shared
{
    public class PlataformaServices
    {
        private PlataformaRepository _plataformaRepository;

        public PlataformaServices()
        {
            _plataformaRepository = new PlataformaRepository();
        }

        /// <summary>
        /// Synchronous lookup with no filtering.
        /// </summary>
        public IEnumerable<Plataforma> Get()
        {
            return _plataformaRepository.Get();
        }
    }
}
