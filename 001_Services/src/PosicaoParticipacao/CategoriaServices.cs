/*
 * Returns the Categoria sequence from a CategoriaRepository created in the constructor, passed
 * through unchanged with no filtering or caching.
 */
using System.Collections.Generic;
using Entities.PosicaoParticipacao;
using Repository.PosicaoParticipacao;

namespace Services.PosicaoParticipacao
{
    public class CategoriaServices
    {
        private CategoriaRepository _categoriaRepository;

        public CategoriaServices()
        {
            _categoriaRepository = new CategoriaRepository();
        }
        public IEnumerable<Categoria> Get()
        {
            return _categoriaRepository.Get();
        }
    }
}
