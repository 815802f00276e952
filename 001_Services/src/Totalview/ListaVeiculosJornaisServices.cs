/*
 * Returns the newspaper vehicle list for a Filtros through one repository made in the constructor.
 * Nothing is filtered or changed on the way back.
 */
using Entities._Shared;
using Repository.Totalview;
using System.Collections.Generic;

namespace Services.Totalview
{
    /// <summary>
    /// Pass-through over ListaVeiculosJornaisRepository.
    /// </summary>
    public class ListaVeiculosJornaisServices
    {
        private ListaVeiculosJornaisRepository _listaVeiculosJornaisRepository;

        public ListaVeiculosJornaisServices()
        {
            _listaVeiculosJornaisRepository = new ListaVeiculosJornaisRepository();
        }

        /// <summary>
        /// The filter goes on as is, with no check made here.
        /// </summary>
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            return _listaVeiculosJornaisRepository.Post(filtros);
        }
    }
}
