using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Entities.Responsaveis;
using Entities._Shared;
using Repository;
using Repository.Responsaveis;

namespace Services.Responsaveis
{
    public class ResponsaveisAnuncianteServices
    {
        private readonly ResponsaveisAnuncianteRepository _responsaveisAnuncianteRepository;

        public ResponsaveisAnuncianteServices()
        {
            _responsaveisAnuncianteRepository = new ResponsaveisAnuncianteRepository();
        }

        /// <summary>
        /// Retornar lista de todos os responsaveis no campo destinatário
        /// </summary>
        /// <param name="idEmpresa">Id da empresa</param>
        /// <param name="idPerfil">Id do Perfil do usuário</param>
        /// <returns></returns>
        public async Task<IEnumerable<ResponsaveisAnunciante>> GetAll(int idEmpresa, int idPerfil)
        {
            return await this._responsaveisAnuncianteRepository.GetAll(idEmpresa, idPerfil);
        }

        /// <summary>
        /// Atualizar os responsaveis pelo campo destinatário
        /// </summary>
        /// <param name="anunciante">Dados do responsavel</param>
        /// <returns></returns>
        public async Task<string> Update(ResponsaveisAnunciante anunciante)
        {
            try
            {
                // Anyone who is not an administrator has the delete scoped to their own user, so
                // other users' recipients are kept.
                var filtrarUsuario = anunciante.IdPerfil != (int)Entities._Enum.Perfil.Administrador;

                // Replace is done as delete then insert in one transaction; if the insert fails
                // the earlier recipients are kept.
                using IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX");
                connection.Open();
                using IDbTransaction transaction = connection.BeginTransaction();
                var deleteAnterior = await this._responsaveisAnuncianteRepository.Delete(anunciante.IdAnunciante, anunciante.IdEmpresa, filtrarUsuario, transaction);

                if (deleteAnterior)
                {
                    var insertNovos = await this._responsaveisAnuncianteRepository.Create(anunciante, transaction);

                    if (insertNovos)
                    {
                        transaction.Commit();
                        return "Destinatários atualizados com sucesso!";
                    }
                    else
                    {
                        return "Ocorreu um erro ao atualizar os responsáveis!";
                    }

                }
                else
                {
                    return "Ocorreu um erro ao atualizar os responsáveis!";
                }
            }
            catch (Exception)
            {
                return "Ocorreu um erro ao atualizar os responsáveis!";
            }

        }

        /// <summary>
        /// Retornar os dados do campo destinatário
        /// </summary>
        /// <param name="anunciante">Dados do anunciante e empresa</param>
        /// <returns>Retorna o responsavel com os dados do destinatário</returns>
        public async Task<ResponsaveisAnunciante> Details(ResponsaveisAnunciante anunciante)
        {
            // Any exception yields null instead of propagating.
            try
            {
                var filtrarUsuario = anunciante.IdPerfil != (int)Entities._Enum.Perfil.Administrador;

                IEnumerable<User> usuarios = await _responsaveisAnuncianteRepository.Get(anunciante.IdAnunciante, anunciante.IdEmpresa, filtrarUsuario);

                // When no users are found, Users keeps whatever value the caller passed in.
                if (usuarios != null && usuarios.Count() > 0)
                {
                    anunciante.Users = usuarios.ToList();
                }

                return anunciante;
            }
            catch (Exception)
            {
                return null;
            }

        }
    }
}
