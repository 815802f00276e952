/*
 * Returns the edition types through the shared TipoEdicaoRepository.
 */
using Entities._Shared;
using Repository._Shared;
using System.Collections.Generic;

namespace Services.Jornais
{
    public class TipoEdicaoServices
    {
        private TipoEdicaoRepository _tipoEdicaoRepository;

        public TipoEdicaoServices()
        {
            _tipoEdicaoRepository = new TipoEdicaoRepository();
        }

        /// <summary>
        /// Same repository call as the shared TipoEdicaoServices.
        /// </summary>
        public IEnumerable<TipoEdicao> Get()
        {
            return _tipoEdicaoRepository.Get();
        }
    }
}
