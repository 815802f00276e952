/*
 * Returns the Agencia list by forwarding to a repository that each instance creates for itself,
 * without filtering or caching the result.
 */
using System.Collections.Generic;
using Entities._Shared;
using Repository._Shared;

namespace Services._Shared
{
    public class AgenciasServices
    {
        private AgenciasRepository _agenciasRepository;

        public AgenciasServices()
        {
            _agenciasRepository = new AgenciasRepository();
        }

        public IEnumerable<Agencia> Get()
        {
            return _agenciasRepository.Get();
        }
    }
}
