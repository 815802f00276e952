/*
 * Lists TipoLocalidade records by forwarding to a repository that the constructor creates, so
 * callers never reach the repository directly.
 */
using System.Collections.Generic;
using Entities._Shared;
using Repository._Shared;

namespace Services._Shared
{
    public class TipoLocalidadeServices
    {
        private TipoLocalidadeRepository _tipoLocalidadeRepository;

        public TipoLocalidadeServices()
        {
            _tipoLocalidadeRepository = new TipoLocalidadeRepository();
        }

        public IEnumerable<TipoLocalidade> Get()
        {
            return _tipoLocalidadeRepository.Get();
        }
    }
}
