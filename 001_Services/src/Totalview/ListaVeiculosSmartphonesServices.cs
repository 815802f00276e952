/*
 * Returns the smartphone vehicle list for a Filtros by passing it to one repository made per
 * service instance. Nothing is filtered or changed on the way back.
 */
using Entities._Shared;
using Repository.Totalview;
using System.Collections.Generic;

namespace Services.Totalview
{
    /// <summary>
    /// Pass-through over ListaVeiculosSmartphonesRepository.
    /// </summary>
    public class ListaVeiculosSmartphonesServices
    {
        private ListaVeiculosSmartphonesRepository _listaVeiculosSmartphonesRepository;

        public ListaVeiculosSmartphonesServices()
        {
            _listaVeiculosSmartphonesRepository = new ListaVeiculosSmartphonesRepository();
        }

        /// <summary>
        /// The filter goes on as is, with no check made here.
        /// </summary>
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            return _listaVeiculosSmartphonesRepository.Post(filtros);
        }
    }
}
