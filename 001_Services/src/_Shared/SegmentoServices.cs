/*
 * Returns all segments straight from the repository.
 */
using Entities._Shared;
using Repository._Shared;
using System.Collections.Generic;

namespace Services._Shared
{
    public class SegmentoServices
    {
        private SegmentoRepository _segmentoRepository;

        public SegmentoServices()
        {
            _segmentoRepository = new SegmentoRepository();
        }

        /// <summary>
        /// Synchronous lookup with no filtering.
        /// </summary>
        public IEnumerable<Segmento> Get()
        {
            return _segmentoRepository.Get();
        }
    }
}
