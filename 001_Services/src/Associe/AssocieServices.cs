/*
 * Reads an Associe by protocol number and saves one, each through a repository created with the
 * service. Nothing is checked or changed on the way.
 */
using Repository.Associe;
using System.Threading.Tasks;

namespace Services.Associe
{
    /// <summary>
    /// Pass-through over AssocieRepository.
    /// </summary>
    public class AssocieServices
    {
        private AssocieRepository _associeRepository;

        public AssocieServices()
        {
            _associeRepository = new AssocieRepository();
        }

        public async Task<Entities.Associe.Associe> GetAsync(long protocolo)
        {
            return await _associeRepository.GetAsync(protocolo);
        }

        /// <summary>
        /// The returned string is the repository's answer, unchanged.
        /// </summary>
        public async Task<string> PostAsync(Entities.Associe.Associe associe)
        {
            return await _associeRepository.PostAsync(associe);
        }
    }
}
