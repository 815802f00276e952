/*
 * Exposes the board data through the repository: one presidency record, lists of agency and
 * advertiser members and of vehicle members with save and delete, and the list of presidents.
 * Every method passes its call through unchanged and adds no logic.
 */
using Entities;
using Repository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Services
{
    public class IntranetConselhoDiretorServices
    {
        private readonly IntranetConselhoDiretorRepository _intranetConselhoDiretorRepository;
        public IntranetConselhoDiretorServices()
        {
            _intranetConselhoDiretorRepository = new IntranetConselhoDiretorRepository();
        }

        /// <summary>
        /// Returns a single record rather than a collection.
        /// </summary>
        public async Task<ConselhoDiretorPresidencia> GetConselhoDiretorPresidencia()
        {
            return await _intranetConselhoDiretorRepository.GetConselhoDiretorPresidencia();
        }

        /// <summary>
        /// Unlike the other saves, this one returns nothing, so callers get no saved entity back.
        /// </summary>
        public async Task SaveConselhoDiretorPresidencia(ConselhoDiretorPresidencia conselhoDiretorPresidencia)
        {
            await _intranetConselhoDiretorRepository.SaveConselhoDiretorPresidencia(conselhoDiretorPresidencia);
        }

        public async Task<IEnumerable<ConselhoDiretorAgenciasAnunciantes>> GetConselhoDiretorAgenciasAnunciantes()
        {
            return await _intranetConselhoDiretorRepository.GetConselhoDiretorAgenciasAnunciantes();
        }

        /// <summary>
        /// Returns the entity the repository hands back from the save.
        /// </summary>
        public async Task<ConselhoDiretorAgenciasAnunciantes> SaveConselhoDiretorAgenciasAnunciantes(ConselhoDiretorAgenciasAnunciantes conselhoDiretorAgenciasAnunciantes)
        {
            return await _intranetConselhoDiretorRepository.SaveConselhoDiretorAgenciasAnunciantes(conselhoDiretorAgenciasAnunciantes);
        }

        /// <summary>
        /// Deletion is by id only, with no check here.
        /// </summary>
        public async Task DeleteConselhoDiretorAgenciasAnunciantes(int conselhoDiretorAgenciasAnunciantesId)
        {
            await _intranetConselhoDiretorRepository.DeleteConselhoDiretorAgenciasAnunciantes(conselhoDiretorAgenciasAnunciantesId);
        }

        public async Task<IEnumerable<ConselhoDiretorVeiculos>> GetConselhoDiretorVeiculos()
        {
            return await _intranetConselhoDiretorRepository.GetConselhoDiretorVeiculos();
        }

        /// <summary>
        /// Returns the entity the repository hands back from the save.
        /// </summary>
        public async Task<ConselhoDiretorVeiculos> SaveConselhoDiretorVeiculos(ConselhoDiretorVeiculos conselhoDiretorVeiculos)
        {
            return await _intranetConselhoDiretorRepository.SaveConselhoDiretorVeiculos(conselhoDiretorVeiculos);
        }

        public async Task DeleteConselhoDiretorVeiculos(int conselhoDiretorVeiculosId)
        {
            await _intranetConselhoDiretorRepository.DeleteConselhoDiretorVeiculos(conselhoDiretorVeiculosId);
        }

        /// <summary>
        /// Uses the same entity type as the single presidency record, returned as a collection.
        /// </summary>
        public async Task<IEnumerable<ConselhoDiretorPresidencia>> GetRelacaoDePresidentes()
        {
            return await _intranetConselhoDiretorRepository.GetRelacaoDePresidentes();
        }
    }
}
