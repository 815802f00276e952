/*
 * Returns the list for the remaining magazine vehicles for a Filtros through one repository made
 * in the constructor. The result comes back synchronously, unchanged.
 */
using Entities._Shared;
using Repository.Totalview;
using System.Collections.Generic;

namespace Services.Totalview
{
    /// <summary>
    /// Pass-through over ListaVeiculosRevistasDemaisRepository.
    /// </summary>
    public class ListaVeiculosRevistasDemaisServices
    {
        private ListaVeiculosRevistasDemaisRepository _listaVeiculosRevistasDemaisRepository;

        public ListaVeiculosRevistasDemaisServices()
        {
            _listaVeiculosRevistasDemaisRepository = new ListaVeiculosRevistasDemaisRepository();
        }

        /// <summary>
        /// The filter goes on as is, with no check made here.
        /// </summary>
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            return _listaVeiculosRevistasDemaisRepository.Post(filtros);
        }
    }
}
