/*
 * Sends shared Filtros to a Revistas SobreposicaoRepository created in the constructor and returns
 * its Sobreposicao sequence unchanged.
 */
using System.Collections.Generic;

namespace Services.Revistas
{
    public class SobreposicaoServices
    {
        private Repository.Revistas.SobreposicaoRepository _sobreposicaoRepository;

        public SobreposicaoServices()
        {
            _sobreposicaoRepository = new Repository.Revistas.SobreposicaoRepository();
        }
        public IEnumerable<Entities._Shared.Sobreposicao> Post(Entities._Shared.Filtros filtros)
        {
            return _sobreposicaoRepository.Post(filtros);
        }


    }
}
