/*
 * Lists users and updates a profile through one UsersRepository made in the constructor. Update
 * turns the repository's true or false result into one of two fixed messages.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Entities._Shared;
using Repository.Users;

namespace Services.Users
{
    public class UsersServices
    {
        private readonly UsersRepository _usersRepository;

        public UsersServices()
        {
            _usersRepository = new UsersRepository();
        }

        public async Task<IEnumerable<User>> GetAll()
        {
            return await _usersRepository.GetAll();
        }

        /// <summary>
        /// Reports the repository's answer as the message the controller checks.
        /// </summary>
        public async Task<string> Update(User user)
        {
            // An exception from the repository passes straight through instead of becoming the
            // error message.
            if (await _usersRepository.Update(user))
                return "Perfil atualizado com sucesso";

            return "Erro ao atualizar o perfil";
        }
    }
}
