/*
 * Returns the Controladas vehicle list for the shared filters through a repository that each
 * service instance builds for itself.
 */
using Entities.Controladas;
using Entities._Shared;
using Repository.Controladas;
using System.Collections.Generic;

namespace Services.Controladas
{
    /// <summary>
    /// Pass-through over ListaVeiculosRepository.
    /// </summary>
    public class ListaVeiculosServices
    {
        private ListaVeiculosRepository _listaVeiculosRepository;

        public ListaVeiculosServices()
        {
            _listaVeiculosRepository = new ListaVeiculosRepository();
        }

        /// <summary>
        /// Filtros is forwarded unchecked, so a null value reaches the repository.
        /// </summary>
        public IEnumerable<ListaVeiculos> Post(Filtros filtros)
        {
            return _listaVeiculosRepository.Post(filtros);
        }
    }
}
