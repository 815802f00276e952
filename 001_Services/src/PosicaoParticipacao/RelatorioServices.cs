/*
 * Returns the Relatorio sequence from a RelatorioRepository created in the constructor, passed
 * through unchanged with no filtering or caching.
 */
using System.Collections.Generic;
using Entities.PosicaoParticipacao;
using Repository.PosicaoParticipacao;

namespace Services.PosicaoParticipacao
{
    public class RelatorioServices
    {
        private RelatorioRepository _relatorioRepository;

        public RelatorioServices()
        {
            this._relatorioRepository = new RelatorioRepository();
        }

        public IEnumerable<Relatorio> Get()
        {
            return this._relatorioRepository.Get();
        }
    }
}
