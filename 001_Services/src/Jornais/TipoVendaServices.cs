/*
 * Returns the sale types straight from the repository.
 */
using Entities._Shared;
using Entities.Jornais;
using Repository.Jornais;
using System.Collections.Generic;

namespace Services.Jornais
{
    public class TipoVendaServices
    {
        private TipoVendaRepository _tipoVendaRepository;

        public TipoVendaServices()
        {
            _tipoVendaRepository = new TipoVendaRepository();
        }

        /// <summary>
        /// Synchronous lookup with no filtering.
        /// </summary>
        public IEnumerable<TipoVenda> Get()
        {
            return _tipoVendaRepository.Get();
        }
    }
}
