/*
 * Returns the newspaper-supplement vehicle list for a Filtros by passing it to one repository
 * created per service instance. The result comes back synchronously and unchanged.
 */
using Entities._Shared;
using Repository.Totalview;
using System.Collections.Generic;

namespace Services.Totalview
{
    /// <summary>
    /// Pass-through over ListaVeiculosJornaisSuplementosRepository.
    /// </summary>
    public class ListaVeiculosJornaisSuplementosServices
    {
        private ListaVeiculosJornaisSuplementosRepository _listaVeiculosJornaisSuplementosRepository;

        public ListaVeiculosJornaisSuplementosServices()
        {
            _listaVeiculosJornaisSuplementosRepository = new ListaVeiculosJornaisSuplementosRepository();
        }

        /// <summary>
        /// The filter goes on as is, with no check made here.
        /// </summary>
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            return _listaVeiculosJornaisSuplementosRepository.Post(filtros);
        }
    }
}
