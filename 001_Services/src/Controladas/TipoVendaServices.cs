/*
 * Lists every TipoVenda with no filter through a repository created when the service is
 * constructed.
 */
using Entities._Shared;
using Repository.Controladas;
using System.Collections.Generic;

namespace Services.Controladas
{
    /// <summary>
    /// Pass-through over TipoVendaRepository.
    /// </summary>
    public class TipoVendaServices
    {
        private TipoVendaRepository _tipoVendaRepository;

        public TipoVendaServices()
        {
            _tipoVendaRepository = new TipoVendaRepository();
        }

        /// <summary>
        /// Each call queries the repository again, with no caching.
        /// </summary>
        public IEnumerable<TipoVenda> Get()
        {
            return _tipoVendaRepository.Get();
        }
    }
}
