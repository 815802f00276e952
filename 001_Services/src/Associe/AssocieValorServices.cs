/*
 * Fetches one AssocieValor by id, synchronously, from a repository the service creates in its
 * constructor.
 */
using Entities.Associe;
using Repository.Associe;

namespace Services.Associe
{
    /// <summary>
    /// Pass-through over AssocieValorRepository.
    /// </summary>
    public class AssocieValorServices
    {
        private AssocieValorRepository _associeValorRepository;

        public AssocieValorServices()
        {
            _associeValorRepository = new AssocieValorRepository();
        }

        /// <summary>
        /// Whatever the repository returns, null included, reaches the caller unchecked.
        /// </summary>
        public AssocieValor Get(int id)
        {
            return _associeValorRepository.Get(id);
        }
    }
}
