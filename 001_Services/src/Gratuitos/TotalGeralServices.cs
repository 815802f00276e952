/*
 * Returns the TotalGeral repository's rows for the shared filters, typed as Gratuitos
 * ListaVeiculos, through a repository created per service instance.
 */
using Entities.Gratuitos;
using Entities._Shared;
using Repository.Gratuitos;
using System.Collections.Generic;

namespace Services.Gratuitos
{
    /// <summary>
    /// Pass-through; the filters go to TotalGeralRepository unchanged.
    /// </summary>
    public class TotalGeralServices
    {
        private TotalGeralRepository _totalGeralRepository;

        public TotalGeralServices()
        {
            _totalGeralRepository = new TotalGeralRepository();
        }

        /// <summary>
        /// Filtros goes to the repository without checks.
        /// </summary>
        public IEnumerable<ListaVeiculos> Post(Filtros filtros)
        {
            return _totalGeralRepository.Post(filtros);
        }
    }
}
