/*
 * Returns the tablet vehicle list for a Filtros through one repository created in the constructor.
 * The result comes back synchronously and unchanged.
 */
using Entities._Shared;
using Repository.Totalview;
using System.Collections.Generic;

namespace Services.Totalview
{
    /// <summary>
    /// Pass-through over ListaVeiculosTabletsRepository.
    /// </summary>
    public class ListaVeiculosTabletsServices
    {
        private ListaVeiculosTabletsRepository _listaVeiculosTabletsRepository;

        public ListaVeiculosTabletsServices()
        {
            _listaVeiculosTabletsRepository = new ListaVeiculosTabletsRepository();
        }

        /// <summary>
        /// The filter goes on as is, with no check made here.
        /// </summary>
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            return _listaVeiculosTabletsRepository.Post(filtros);
        }
    }
}
