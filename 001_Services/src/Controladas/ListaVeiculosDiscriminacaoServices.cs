/*
 * Runs the ListaVeiculosDiscriminacao query for a set of shared filters, synchronously, through a
 * repository created with each service instance.
 */
using Entities.Controladas;
using Entities._Shared;
using Repository.Controladas;
using System.Collections.Generic;

namespace Services.Controladas
{
    /// <summary>
    /// Pass-through over ListaVeiculosDiscriminacaoRepository.
    /// </summary>
    public class ListaVeiculosDiscriminacaoServices
    {
        private ListaVeiculosDiscriminacaoRepository _listaVeiculosDiscriminacaoRepository;

        public ListaVeiculosDiscriminacaoServices()
        {
            _listaVeiculosDiscriminacaoRepository = new ListaVeiculosDiscriminacaoRepository();
        }

        /// <summary>
        /// The Filtros object is not checked here, and the returned sequence is not copied into a
        /// list.
        /// </summary>
        public IEnumerable<ListaVeiculosDiscriminacao> Post(Filtros filtros)
        {
            return _listaVeiculosDiscriminacaoRepository.Post(filtros);
        }
    }
}
