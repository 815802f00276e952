/*
 * Returns sales detail rows for the given filters straight from the repository.
 */
using Entities._Shared;
using Entities.Jornais;
using Repository.Jornais;
using System.Collections.Generic;

namespace Services.Jornais
{
    public class DetalhesVendaServices
    {
        private DetalhesVendaRepository _detalhesVendaRepository;

        public DetalhesVendaServices()
        {
            _detalhesVendaRepository = new DetalhesVendaRepository();
        }

        /// <summary>
        /// Synchronous; the filters go to the repository unchanged.
        /// </summary>
        public IEnumerable<DetalhesVenda> Post(Filtros filtros)
        {
            return _detalhesVendaRepository.Post(filtros);
        }
    }
}
