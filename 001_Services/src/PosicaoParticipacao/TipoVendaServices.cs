/*
 * Returns the shared TipoVenda sequence from the PosicaoParticipacao TipoVendaRepository created
 * in the constructor, passed through unchanged.
 */
using System.Collections.Generic;
using Repository.PosicaoParticipacao;
using Entities._Shared;

namespace Services.PosicaoParticipacao
{
    public class TipoVendaServices
    {
        private TipoVendaRepository _tipoVendaRepository;

        public TipoVendaServices()
        {
            _tipoVendaRepository = new TipoVendaRepository();
        }
        
        public IEnumerable<TipoVenda> Get()
        {
            return _tipoVendaRepository.Get();
        }
    }
}
