/*
 * Returns the weekly-magazine vehicle list for a Filtros through one repository created in the
 * constructor. The result comes back synchronously and unchanged.
 */
using Entities._Shared;
using Repository.Totalview;
using System.Collections.Generic;

namespace Services.Totalview
{
    /// <summary>
    /// Pass-through over ListaVeiculosRevistasSemanaisRepository.
    /// </summary>
    public class ListaVeiculosRevistasSemanaisServices
    {
        private ListaVeiculosRevistasSemanaisRepository _listaVeiculosRevistasSemanaisRepository;

        public ListaVeiculosRevistasSemanaisServices()
        {
            _listaVeiculosRevistasSemanaisRepository = new ListaVeiculosRevistasSemanaisRepository();
        }

        /// <summary>
        /// The filter goes on as is, with no check made here.
        /// </summary>
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            return _listaVeiculosRevistasSemanaisRepository.Post(filtros);
        }
    }
}
