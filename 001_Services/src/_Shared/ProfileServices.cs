/*
 * Manages profiles and their links to menu areas through the repository, returning user-facing
 * message strings instead of throwing. Create and CreateProfileArea first check for an existing
 * entry and then insert.
 */
using Entities._Shared;
using Repository._Shared;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Services._Shared
{
    public class ProfileServices
    {
        private readonly ProfileRepository _profileRepository;

        public ProfileServices()
        {
            _profileRepository = new ProfileRepository();
        }

        /// <summary>
        /// Returns profiles as id and description pairs.
        /// </summary>
        public async Task<IEnumerable<KeyValuePair<int, string>>> ObterPerfis()
        {
            return await _profileRepository.ObterPerfis();
        }

        public async Task<IEnumerable<Profile>> GetAll()
        {
            return await _profileRepository.GetAll();
        }

        /// <summary>
        /// The existence check runs first, so a duplicate gets its own message and Create is never
        /// called for it.
        /// </summary>
        public async Task<string> Create(Profile profile)
        {
            try
            {
                if (await _profileRepository.ProfileExists(profile))
                    return "Já existe um perfil com essa descrição";

                // A false result from the repository and an exception both end in the same error
                // message.
                if (await _profileRepository.Create(profile))
                    return "Perfil criado com sucesso";

                return "Ocorreu um erro ao criar o perfil";
            }
            catch (Exception)
            {
                return "Ocorreu um erro ao criar o perfil";
            }
        }

        /// <summary>
        /// Success depends on the repository's boolean result; exceptions map to the fixed error
        /// text.
        /// </summary>
        public async Task<string> Update(Profile profile)
        {
            try
            {
                if (await _profileRepository.Update(profile))
                    return "Perfil alterado com sucesso";

                return "Ocorreu um erro ao criar o perfil";
            }
            catch (Exception)
            {
                return "Ocorreu um erro ao criar o perfil";
            }
        }

        /// <summary>
        /// Deletes the profile with the given id; the success message is returned whenever the call
        /// does not throw.
        /// </summary>
        public async Task<string> Post(int idProfile)
        {
            try
            {
                await _profileRepository.Delete(idProfile);
                return "Perfil apagado com sucesso";
            }
            catch (Exception)
            {
                return "Ocorreu um erro ao criar ao perfil";
            }
        }

        /// <summary>
        /// Refuses an association that already exists before trying to create it.
        /// </summary>
        public async Task<string> CreateProfileArea(ProfilesArea profilesarea)
        {
            try
            {
                if (await _profileRepository.ProfileAreaExists(profilesarea))
                    return "Já existe uma associação para perfil";

                if (await _profileRepository.CreateProfileArea(profilesarea))
                    return "Perfil associado com sucesso";

                return "Ocorreu um erro ao associar o perfil";
            }
            catch (Exception)
            {
                return "Ocorreu um erro ao associar o perfil";
            }
        }

        /// <summary>
        /// Removes the association identified by the parent id and the menu topic id; success means
        /// only that no exception was thrown.
        /// </summary>
        public async Task<string> DeleteProfileArea(int idParent, int idMenuTopic)
        {
            try
            {
                await _profileRepository.DeleteProfileArea(idParent, idMenuTopic);
                return "Perfil apagado com sucesso";
            }
            catch (Exception)
            {
                return "Ocorreu um erro ao criar ao perfil";
            }
        }
    }
}
