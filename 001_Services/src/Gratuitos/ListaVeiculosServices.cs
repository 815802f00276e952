/*
 * Returns the Gratuitos vehicle list for a set of shared filters through a repository built with
 * each service instance.
 */
using Entities.Gratuitos;
using Entities._Shared;
using Repository.Gratuitos;
using System.Collections.Generic;

namespace Services.Gratuitos
{
    /// <summary>
    /// Pass-through; the filters go to ListaVeiculosRepository unchanged.
    /// </summary>
    public class ListaVeiculosServices
    {
        private ListaVeiculosRepository _listaVeiculosRepository;

        public ListaVeiculosServices()
        {
            _listaVeiculosRepository = new ListaVeiculosRepository();
        }

        /// <summary>
        /// Filtros is not checked, so a null one goes to the repository.
        /// </summary>
        public IEnumerable<ListaVeiculos> Post(Filtros filtros)
        {
            return _listaVeiculosRepository.Post(filtros);
        }
    }
}
