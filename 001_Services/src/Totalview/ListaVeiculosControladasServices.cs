/*
 * Returns the controlled-vehicle list for a Filtros by passing it to a repository created once per
 * service instance. The result comes back synchronously and unchanged.
 */
using Entities._Shared;
using Repository.Totalview;
using System.Collections.Generic;

namespace Services.Totalview
{
    /// <summary>
    /// Pass-through over ListaVeiculosControladasRepository.
    /// </summary>
    public class ListaVeiculosControladasServices
    {
        private ListaVeiculosControladasRepository _listaVeiculosControladasRepository;

        public ListaVeiculosControladasServices()
        {
            _listaVeiculosControladasRepository = new ListaVeiculosControladasRepository();
        }

        /// <summary>
        /// The filter goes on as is, with no check made here.
        /// </summary>
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            return _listaVeiculosControladasRepository.Post(filtros);
        }
    }
}
