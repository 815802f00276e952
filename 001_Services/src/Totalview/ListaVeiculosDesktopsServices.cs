/*
 * Returns the desktop vehicle list for a Filtros through one repository made in the constructor.
 * Nothing is filtered or changed on the way back.
 */
using Entities._Shared;
using Repository.Totalview;
using System.Collections.Generic;

namespace Services.Totalview
{
    /// <summary>
    /// Pass-through over ListaVeiculosDesktopsRepository.
    /// </summary>
    public class ListaVeiculosDesktopsServices
    {
        private ListaVeiculosDesktopsRepository _listaVeiculosDesktopsRepository;

        public ListaVeiculosDesktopsServices()
        {
            _listaVeiculosDesktopsRepository = new ListaVeiculosDesktopsRepository();
        }

        /// <summary>
        /// The filter goes on as is, with no check made here.
        /// </summary>
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            return _listaVeiculosDesktopsRepository.Post(filtros);
        }
    }
}
