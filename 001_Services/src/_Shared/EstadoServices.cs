/*
 * Forwards Estado lookups to a repository this instance creates: one overload returns the full
 * list, the other a single record by id.
 */
using System.Collections.Generic;
using Entities._Shared;
using Repository._Shared;

namespace Services._Shared
{
    public class EstadoServices
    {
        private EstadoRepository _estadoRepository;

        public EstadoServices()
        {
            _estadoRepository = new EstadoRepository();
        }

        public IEnumerable<Estado> Get()
        {
            return _estadoRepository.Get();
        }

        /// <summary>
        /// Nothing here checks the result, so what an unknown id returns is up to the repository.
        /// </summary>
        public Estado Get(int id)
        {
            return _estadoRepository.Get(id);
        }
    }
}
