/*
 * Assembles Usuario objects from two repository sources: base user records and their UsuarioConfig
 * rows. Single lookups and lists fetch configs first, then load the matching users and attach each
 * config to its user. Lists are returned sorted by Nome. GetUsuarioNovoList works the other way
 * round and returns the base users that have no config. Save, delete, the Cor lists and GetGerente
 * are passed straight to one UsuarioRepository built in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Entities.Spa;
using Repository.Spa;

namespace Services.Spa
{
    public class UsuarioServices
    {
        private readonly UsuarioRepository _usuarioRepository;

        public UsuarioServices()
        {
            _usuarioRepository = new UsuarioRepository();
        }

        /// <summary>
        /// Only the first config for the id is used. Null comes back when either the config or the
        /// base user is missing.
        /// </summary>
        public async Task<Usuario> GetUsuario(int idUsuario)
        {
            var usuarios = await _usuarioRepository.GetUsuarioConfig(idUsuario);

            var usuarioConfig = usuarios.FirstOrDefault();

            if (usuarioConfig != null)
            {
                return await this.SetUsuarioConfig(usuarioConfig);
            }

            return null;
        }

        public async Task<Usuario> GetGerente()
        {
            // Takes two round trips: the id comes from GetIdGerente and the user from
            // GetBaseUsuario. No config is attached to the result.
            var idUsuario = await _usuarioRepository.GetIdGerente();

            return await _usuarioRepository.GetBaseUsuario(idUsuario);
        }

        public async Task<IEnumerable<Usuario>> GetUsuarioList()
        {
            var usuariosConfig = await _usuarioRepository.GetUsuarioConfigList();

            return await this.SetUsuarioConfigList(usuariosConfig);
        }

        public async Task<IEnumerable<Usuario>> GetUsuarioNovoList()
        {
            var usuariosConfig = await _usuarioRepository.GetUsuarioConfigList();

            // Removes configured users from the base list. Example: base ids 1, 2, 3 with config
            // ids 2, 5 leave users 1 and 3, and id 5 matches nothing. Each config removes at most
            // one entry, so a base id listed twice keeps one copy.
            var usuariosBase = (await this.GetUsuarioBaseList()).ToList();

            var config = usuariosConfig.ToList();

            foreach (var user in config)
            {
                var index = usuariosBase.FindIndex(s => s.IdUsuario == user.IdUsuario);

                if (index != -1)
                {
                    usuariosBase.RemoveAt(index);
                }

            }

            return usuariosBase;
        }

        public async Task<IEnumerable<Usuario>> GetUsuarioBaseList()
        {
            return await _usuarioRepository.GetUsuarioBaseList();
        }

        public async Task<IEnumerable<Usuario>> GetAuditorList(int idUsuario, bool canAgendar)
        {
            var usuariosConfig = await _usuarioRepository.GetAuditorConfigList(idUsuario, canAgendar);

            return await this.SetUsuarioConfigList(usuariosConfig);
        }

        #region Private Methods

        private async Task<IEnumerable<Usuario>> SetUsuarioConfigList(IEnumerable<UsuarioConfig> usuarioConfigList)
        {
            // ids is a deferred projection that the repository enumerates. The config list is
            // walked again for each user returned, and when a user has several configs the first
            // one wins.
            var ids = usuarioConfigList.Select(x => x.IdUsuario);

            var usuarios = await _usuarioRepository.GetUsuarioList(ids);

            foreach (var user in usuarios)
            {
                user.UsuarioConfig = usuarioConfigList.FirstOrDefault(x => x.IdUsuario == user.IdUsuario);
            }

            // Sorting happens after configs are attached. OrderBy is deferred, so it runs when the
            // caller enumerates the result.
            return usuarios.OrderBy(x => x.Nome);
        }

        private async Task<Usuario> SetUsuarioConfig(UsuarioConfig usuarioConfig)
        {
            // As in GetUsuario, a missing base user returns null and the config is discarded.
            var usuarios = await _usuarioRepository.GetUsuario(usuarioConfig.IdUsuario);

            var usuario = usuarios.FirstOrDefault();

            if (usuario != null)
            {
                usuario.UsuarioConfig = usuarioConfig;

                return usuario;
            }

            return null;
        }

        #endregion


        public async Task SaveUsuario(Usuario usuario)
        {
            await _usuarioRepository.SaveUsuario(usuario);
        }

        public async Task DeleteUsuario(int idUsuarioConfig)
        {
            await _usuarioRepository.DeleteUsuario(idUsuarioConfig);
        }

        /// <summary>
        /// Obter a lista das cores existentes
        /// </summary>
        /// <returns></returns>
        public async Task<IEnumerable<string>> GetUsuarioCorList()
        {
            return await _usuarioRepository.GetUsuarioCorList();
        }

        public async Task<IEnumerable<string>> GetCores()
        {
            return await _usuarioRepository.GetCores();
        }




    }
}
