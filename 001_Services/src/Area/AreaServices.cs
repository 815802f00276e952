/*
 * Async wrapper over AreaRepository that turns repository results and exceptions into Portuguese
 * status messages. Create refuses an area when AreaExists reports a clash on its URI, while Update
 * writes without that check. The two delete paths ignore what the repository returns and report
 * success unless an exception is thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Entities._Shared;
using Repository.Area;

namespace Services.Area
{
    public class AreaServices
    {
        private readonly AreaRepository _areaRepository;

        public AreaServices()
        {
            _areaRepository = new AreaRepository();
        }


        public async Task<IEnumerable<MenuProfileArea>> GetAll()
        {
            var result = await _areaRepository.GetAll();

            return result;
        }

        public async Task<IEnumerable<ProfilesArea>> GetAreaProfiles()
        {
            var result = await _areaRepository.GetAreaProfiles();

            return result;
        }

        public async Task<string> Create(Entities._Shared.Area area)
        {
            try
            {
                var exists = await _areaRepository.AreaExists(area);
                if (exists)
                {
                    return "Já existe uma área com essa URI";
                }

                if (await _areaRepository.Create(area))
                {
                    return "Área criada com sucesso";
                }

                return "Ocorreu um erro ao criar a área";
            }
            catch (Exception e)
            {
                return "Ocorreu um erro ao criar a área";
            }
        }

        public async Task<string> Update(Entities._Shared.Area area)
        {
            try
            {
                // No existence check runs here, unlike Create.
                if (await _areaRepository.Update(area))
                {
                    return "Área atualizada com sucesso";
                }

                return "Ocorreu um erro ao atualizar a área";
            }
            catch (Exception e)
            {
                return "Ocorreu um erro ao atualizar a área";
            }
        }

        /// <summary>
        /// Deletes by menu topic id; the repository result is discarded, so only an exception
        /// produces the error message.
        /// </summary>
        public async Task<string> Post(int idMenuTopic)
        {
            try
            {
                await _areaRepository.Delete(idMenuTopic);

                return "Área apagada com sucesso";
            }
            catch (Exception e)
            {
                return "Ocorreu um erro ao apagar a área";
            }
        }

        public async Task<string> DeleteAreaMenu(int idArea, int idParent)
        {
            try
            {
                // Removes the area's link under the given parent; the result is not inspected.
                await _areaRepository.DeleteAreaMenu(idArea, idParent);

                return "Área apagada com sucesso";
            }
            catch (Exception e)
            {
                return "Ocorreu um erro ao apagar a área";
            }
        }
    }
}
