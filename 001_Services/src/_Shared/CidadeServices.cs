/*
 * Returns cities from the repository: all of them, one by id, or those matching a name.
 */
using Entities._Shared;
using Repository._Shared;
using System.Collections.Generic;

namespace Services._Shared
{
    public class CidadeServices
    {
        private CidadeRepository _cidadeRepository;

        public CidadeServices()
        {
            _cidadeRepository = new CidadeRepository();
        }

        public IEnumerable<Cidade> Get()
        {
            return _cidadeRepository.Get();
        }

        /// <summary>
        /// Single city for the given id.
        /// </summary>
        public Cidade Get(int idCidade)
        {
            return _cidadeRepository.Get(idCidade);
        }

        /// <summary>
        /// Lookup by name string.
        /// </summary>
        public IEnumerable<Cidade> Get(string cidade)
        {
            return _cidadeRepository.Get(cidade);
        }
    }
}
