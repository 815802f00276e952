/*
 * Lists Associe statuses synchronously through a repository built with the service instance.
 */
using Entities.Associe;
using Repository.Associe;
using System.Collections.Generic;

namespace Services.Associe
{
    /// <summary>
    /// Pass-through over AssocieStatusRepository.
    /// </summary>
    public class AssocieStatusServices
    {
        private AssocieStatusRepository _associeStatusRepository;

        public AssocieStatusServices()
        {
            _associeStatusRepository = new AssocieStatusRepository();
        }

        /// <summary>
        /// Passes the nullable id through as is, so how null is treated is up to the repository.
        /// </summary>
        public IEnumerable<AssocieStatus> Get(int? id)
        {
            return _associeStatusRepository.Get(id);
        }
    }
}
