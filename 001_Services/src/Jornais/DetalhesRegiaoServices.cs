/*
 * Returns region detail rows for the given filters straight from the repository.
 */
using Entities._Shared;
using Entities.Jornais;
using Repository.Jornais;
using System.Collections.Generic;

namespace Services.Jornais
{
    public class DetalhesRegiaoServices
    {
        private DetalhesRegiaoRepository _detalhesRegiaoRepository;

        public DetalhesRegiaoServices()
        {
            _detalhesRegiaoRepository = new DetalhesRegiaoRepository();
        }

        /// <summary>
        /// Synchronous despite the Post name; the filters go to the repository unchanged.
        /// </summary>
        public IEnumerable<DetalhesRegiao> Post(Filtros filtros)
        {
            return _detalhesRegiaoRepository.Post(filtros);
        }
    }
}
