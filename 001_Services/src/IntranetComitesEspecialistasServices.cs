/*
 * Passes the specialist committee list, save and delete calls straight to the repository, with no
 * checks or transformations in between.
 */
using Entities;
using Repository;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Services
{
    public class IntranetComitesEspecialistasServices
    {
        private readonly IntranetComitesEspecialistasRepository _intranetComitesEspecialistasRepository;
        public IntranetComitesEspecialistasServices()
        {
            _intranetComitesEspecialistasRepository = new IntranetComitesEspecialistasRepository();
        }

        public async Task<IEnumerable<ComitesEspecialistas>> GetComitesEspecialistas()
        {
            return await _intranetComitesEspecialistasRepository.GetComitesEspecialistas();
        }

        /// <summary>
        /// Returns whatever entity the repository hands back from the save.
        /// </summary>
        public async Task<ComitesEspecialistas> SaveComitesEspecialistas(ComitesEspecialistas comitesEspecialistas)
        {
            return await _intranetComitesEspecialistasRepository.SaveComitesEspecialistas(comitesEspecialistas);
        }

        /// <summary>
        /// Deletion is by id only; no existence check is made here.
        /// </summary>
        public async Task DeleteComitesEspecialistas(int comitesEspecialistasId)
        {
            await _intranetComitesEspecialistasRepository.DeleteComitesEspecialistas(comitesEspecialistasId);
        }
    }
}
