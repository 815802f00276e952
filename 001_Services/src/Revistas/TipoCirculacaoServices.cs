/*
 * Returns the TipoCirculacao sequence from a Revistas TipoCirculacaoRepository created in the
 * constructor, passed through unchanged.
 */
using System.Collections.Generic;

namespace Services.Revistas
{
    public class TipoCirculacaoServices
    {
        private Repository.Revistas.TipoCirculacaoRepository _tipoCirculacaoRepository;
        public TipoCirculacaoServices()
        {
            _tipoCirculacaoRepository = new Repository.Revistas.TipoCirculacaoRepository();
        }
        public IEnumerable<Entities.Revistas.TipoCirculacao> Get()
        {
            return _tipoCirculacaoRepository.Get();
        }
    }
}
