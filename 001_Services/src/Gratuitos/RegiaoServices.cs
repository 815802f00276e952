/*
 * Offers three reads of Regiao through one repository owned by the service: the full list, one by
 * id, and a filtered list.
 */
using Entities.Gratuitos;
using Entities._Shared;
using Repository.Gratuitos;
using System.Collections.Generic;

namespace Services.Gratuitos
{
    /// <summary>
    /// Pass-through over the repository of the same name.
    /// </summary>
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
        /// Whatever comes back for an unknown id is what the repository returns; nothing is checked
        /// here.
        /// </summary>
        public Regiao Get(int id)
        {
            return _regiaoRepository.Get(id);
        }

        public IEnumerable<Regiao> Post(Filtros filtros)
        {
            return _regiaoRepository.Post(filtros);
        }
    }
}
