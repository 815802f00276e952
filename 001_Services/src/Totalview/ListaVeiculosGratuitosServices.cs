/*
 * Returns the free-vehicle list for a Filtros by handing it to one repository made per service
 * instance. The result comes back synchronously, untouched.
 */
using Entities._Shared;
using Repository.Totalview;
using System.Collections.Generic;

namespace Services.Totalview
{
    /// <summary>
    /// Pass-through over ListaVeiculosGratuitosRepository.
    /// </summary>
    public class ListaVeiculosGratuitosServices
    {
        private ListaVeiculosGratuitosRepository _listaVeiculosGratuitosRepository;

        public ListaVeiculosGratuitosServices()
        {
            _listaVeiculosGratuitosRepository = new ListaVeiculosGratuitosRepository();
        }

        /// <summary>
        /// The filter goes on as is, with no check made here.
        /// </summary>
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            return _listaVeiculosGratuitosRepository.Post(filtros);
        }
    }
}
