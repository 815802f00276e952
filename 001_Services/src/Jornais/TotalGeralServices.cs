/*
 * Returns the vehicle list with totals for the given filters straight from the repository.
 */
using Entities._Shared;
using Entities.Jornais;
using Repository.Jornais;
using System.Collections.Generic;

namespace Services.Jornais
{
    public class TotalGeralServices
    {
        private TotalGeralRepository _totalGeralRepository;

        public TotalGeralServices()
        {
            _totalGeralRepository = new TotalGeralRepository();
        }

        /// <summary>
        /// Synchronous; the filters go to the repository unchanged.
        /// </summary>
        public IEnumerable<ListaVeiculos> Post(Filtros filtros)
        {
            return _totalGeralRepository.Post(filtros);
        }
    }
}
