/*
 * Returns the monthly-magazine vehicle list for a Filtros by handing it to one repository made per
 * service instance. The result comes back synchronously, untouched.
 */
using Entities._Shared;
using Repository.Totalview;
using System.Collections.Generic;

namespace Services.Totalview
{
    /// <summary>
    /// Pass-through over ListaVeiculosRevistasMensaisRepository.
    /// </summary>
    public class ListaVeiculosRevistasMensaisServices
    {
        private ListaVeiculosRevistasMensaisRepository _listaVeiculosRevistasMensaisRepository;

        public ListaVeiculosRevistasMensaisServices()
        {
            _listaVeiculosRevistasMensaisRepository = new ListaVeiculosRevistasMensaisRepository();
        }

        /// <summary>
        /// The filter goes on as is, with no check made here.
        /// </summary>
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            return _listaVeiculosRevistasMensaisRepository.Post(filtros);
        }
    }
}
