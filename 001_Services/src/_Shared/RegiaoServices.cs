/*
 * Returns regions from the repository, all of them or one by id.
 */
using Entities._Shared;
using Repository._Shared;
using System.Collections.Generic;

namespace Services._Shared
{
    public class RegiaoServices
    {
        private RegiaoRepository _regiaoRepository;

        public RegiaoServices()
        {
            _regiaoRepository = new RegiaoRepository();
        }

        public IEnumerable<Regiao> Get()
        {
            return _regiaoRepository.Get();
        }

        /// <summary>
        /// Single region for the given id.
        /// </summary>
        public Regiao Get(int id)
        {
            return _regiaoRepository.Get(id);
        }
    }
}
