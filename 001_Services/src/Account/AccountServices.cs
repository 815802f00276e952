using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Entities._Shared;
using Entities.DomainServices;
using Repository.Account;
using Repository._Shared;

namespace Services.Account
{
    /// <summary>
    /// Portal accounts: the login query and the company details live in UserRepository, the rest
    /// in AccountRepository.
    /// </summary>
    public class AccountServices
    {
        private readonly AccountRepository _accountRepository;
        private readonly UserRepository _userRepository;

        public AccountServices()
        {
            _accountRepository = new AccountRepository();
            _userRepository = new UserRepository();
        }

        /// <summary>
        /// Null when the login or password does not match or the company is inactive; otherwise
        /// the last access is recorded.
        /// </summary>
        public async Task<User> Login(Login login)
        {
            var user = await _userRepository.Login(login);

            if (user != null)
                await _userRepository.InsertLastAccess(user);

            return user;
        }

        /// <summary>
        /// Sets the new password only when the key sent by e-mail still belongs to the login; the
        /// key is then cleared, so it works once.
        /// </summary>
        public async Task<bool> ResetPassword(string key, LoginDS login)
        {
            if (!await _accountRepository.IsValid(login.email, key))
                return false;

            await _accountRepository.UpdatePassword(new Login { email = login.email, password = login.password });
            await _accountRepository.ClearKey(login.email);

            return true;
        }

        /// <summary>
        /// Checks the current password through the login query, then writes the new one. Answers
        /// as Retorno does: "resultado" and "mensagem".
        /// </summary>
        public async Task<Dictionary<string, string>> ChangePassword(LoginDS login)
        {
            var user = await _userRepository.Login(new Login { email = login.email, password = login.password });

            if (user == null)
                return new Dictionary<string, string> { { "resultado", "false" }, { "mensagem", "Senha atual inválida" } };

            await _accountRepository.UpdatePassword(new Login { email = login.email, password = login.newPassword });

            return new Dictionary<string, string> { { "resultado", "true" }, { "mensagem", "Senha alterada com sucesso" } };
        }

        public async Task<User> FetchUser(string email)
        {
            return await _accountRepository.FetchUser(email);
        }

        public async Task<IEnumerable<User>> FetchUsers(int idCompany, int idProfile)
        {
            return await _accountRepository.FetchUsers(idCompany, idProfile);
        }

        /// <summary>
        /// Gives (include) or takes away the menu profile of the user.
        /// </summary>
        public async Task<bool> ResponsavelMenu(int idUser, int idProfile, bool include)
        {
            if (include)
                return await _accountRepository.InsertResponsavelMenu(idUser, idProfile);

            return await _accountRepository.DeleteResponsavelMenu(idUser, idProfile);
        }

        /// <summary>
        /// Stores a new key for the login and returns it; null when no user has that login.
        /// </summary>
        public async Task<string> ForgotPassword(string email)
        {
            if (!await _accountRepository.UserExists(email))
                return null;

            var guid = Guid.NewGuid();
            await _accountRepository.SaveToken(email, guid);

            return guid.ToString();
        }

        public async Task<string> Create(User user)
        {
            if (await _accountRepository.UserExists(user.Email))
                return "Já existe um usuário com esse e-mail";

            if (await _accountRepository.Create(user))
                return "Usuário criado com sucesso";

            return "Ocorreu um erro ao criar o usuário";
        }

        /// <summary>
        /// False when the repository's update fails.
        /// </summary>
        public async Task<bool> Edit(Login user)
        {
            try
            {
                await _accountRepository.Edit(user);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the user and its company links, then its menu profiles and advertiser
        /// responsibilities; true only when those last two worked.
        /// </summary>
        public async Task<bool> Delete(int id)
        {
            await _accountRepository.Delete(id);

            var menu = await _accountRepository.DeleteUserMenu(id);
            var anunciante = await _accountRepository.DeleteAnuncianteResponsavel(id);

            return menu && anunciante;
        }

        /// <summary>
        /// The user's menu permissions and its company details; null when the company is not
        /// active.
        /// </summary>
        public async Task<User> FetchInfo(User user)
        {
            user.Permissions = await _userRepository.FetchPermissions(user.IdUsername);

            return await _userRepository.FetchCompany(user);
        }

        /// <summary>
        /// A new key of the same form as the password keys.
        /// </summary>
        public string GetToken()
        {
            return Guid.NewGuid().ToString();
        }
    }
}
