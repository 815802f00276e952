/*
 * Returns ListaVeiculosDetalhes rows for the shared filters, using a repository the service builds
 * in its constructor.
 */
using Entities.Gratuitos;
using Entities._Shared;
using Repository.Gratuitos;
using System.Collections.Generic;

namespace Services.Gratuitos
{
    /// <summary>
    /// Pass-through; the filters go to ListaVeiculosDetalhesRepository unchanged.
    /// </summary>
    public class ListVeiculosDetalhesServices
    {
        private ListaVeiculosDetalhesRepository _listaVeiculosDetalhesRepository;

        public ListVeiculosDetalhesServices()
        {
            _listaVeiculosDetalhesRepository = new ListaVeiculosDetalhesRepository();
        }

        /// <summary>
        /// The result is handed back as the repository's IEnumerable, not copied to a list.
        /// </summary>
        public IEnumerable<ListaVeiculosDetalhes> Post(Filtros filtros)
        {
            return _listaVeiculosDetalhesRepository.Post(filtros);
        }
    }
}
