/*
 * Sends shared Filtros to a Revistas ListaVeiculosRepository created in the constructor and
 * returns its ListaVeiculos sequence unchanged.
 */
using System.Collections.Generic;

namespace Services.Revistas
{
    public class ListaVeiculosServices
    {
        private Repository.Revistas.ListaVeiculosRepository _listaVeiculosRepository;
        public ListaVeiculosServices()
        {
            _listaVeiculosRepository = new Repository.Revistas.ListaVeiculosRepository();
        }

        public IEnumerable<Entities.Revistas.ListaVeiculos> Post(Entities._Shared.Filtros filtros)
        {
            return _listaVeiculosRepository.Post(filtros);
        }
    }
}
