/*
 * Reads TipoPonto entries three ways through a repository each service instance creates: all of
 * them, by id, or by shared filters.
 */
using Entities.Gratuitos;
using Entities._Shared;
using Repository.Gratuitos;
using System.Collections.Generic;

namespace Services.Gratuitos
{
    /// <summary>
    /// Pass-through over the repository of the same name.
    /// </summary>
    public class TipoPontoServices
    {
        private TipoPontoRepository _tipoPontoRepository;

        public TipoPontoServices()
        {
            _tipoPontoRepository = new TipoPontoRepository();
        }

        public IEnumerable<TipoPonto> Get()
        {
            return _tipoPontoRepository.Get();
        }

        public TipoPonto Get(int id)
        {
            return _tipoPontoRepository.Get(id);
        }

        /// <summary>
        /// Post here returns a filtered list, and the Filtros object is passed on unchanged and
        /// unvalidated.
        /// </summary>
        public IEnumerable<TipoPonto> Post(Filtros filtros)
        {
            return _tipoPontoRepository.Post(filtros);
        }
    }
}
