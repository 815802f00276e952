/*
 * Returns the shared TipoVenda sequence from a Revistas TipoVendaRepository created in the
 * constructor, passed through unchanged.
 */
using System.Collections.Generic;

namespace Services.Revistas
{
    public class TipoVendaServices
    {
        private Repository.Revistas.TipoVendaRepository _tipoVendaRepository;
        public TipoVendaServices()
        {
            _tipoVendaRepository = new Repository.Revistas.TipoVendaRepository();
        }

        public IEnumerable<Entities._Shared.TipoVenda> Get()
        {
            return _tipoVendaRepository.Get();
        }
    }
}
