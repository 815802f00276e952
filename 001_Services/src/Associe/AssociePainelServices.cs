/*
 * Hands the painel queries and status changes to a repository that each service instance creates
 * for itself. Arguments and results pass through untouched.
 */
using Entities.Associe;
using Repository.Associe;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Services.Associe
{
    /// <summary>
    /// Pass-through over AssociePainelRepository.
    /// </summary>
    public class AssociePainelServices
    {
        private AssociePainelRepository _associePainelRepository;

        public AssociePainelServices()
        {
            _associePainelRepository = new AssociePainelRepository();
        }

        /// <summary>
        /// A null idAssocieStatus goes to the repository as null, and any filtering on it happens
        /// there.
        /// </summary>
        public async Task<IEnumerable<Pedido>> GetAsync(int? idAssocieStatus)
        {
            return await _associePainelRepository.GetAsync(idAssocieStatus);
        }

        public async Task<string> PostAsync(AlteraStatus alteraStatus)
        {
            return await _associePainelRepository.PostAsync(alteraStatus);
        }
    }
}
