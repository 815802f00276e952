/*
 * Reads and writes user accounts with Dapper, opening a new connection in each method and
 * disposing it when the method returns. Most methods use the MySQL connection for the users,
 * users_filiados and perfil tables. The user_profile methods use the AUTH connection, and
 * DeleteAnuncianteResponsavel uses another named connection. SaveToken writes the key that IsValid
 * matches against chave, and ClearKey nulls it so that it no longer matches. Create runs
 * InsertNewUser and then InsertUserAffiliate on one connection, so the new id feeds the affiliate
 * row. The methods on the other connections catch every exception and report failure through their
 * return value instead of throwing.
 */
using Entities._Shared;
using Entities._Shared.Menu;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Dapper;

namespace Repository.Account
{
    public class AccountRepository
    {
        public async Task<bool> IsValid(string email, string key)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                var sql = @" SELECT Count(*)
                    FROM 
                         users
                    WHERE 
                          login = @email AND
                          chave = @key";

                return await connection.ExecuteScalarAsync<bool>(sql, new { email, key });
            }
        }

        /// <summary>
        /// Sets senha to the value passed in. The value is stored exactly as given, so any hashing
        /// has to happen before this call. No row changes if the email matches no login.
        /// </summary>
        public async Task UpdatePassword(Entities._Shared.Login login)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                var sql = @" UPDATE users
                    SET senha = @password
                    WHERE 
                          login = @email";

                await connection.ExecuteAsync(sql, new { password = login.password, email = login.email });
            }
        }

        public async Task ClearKey(string email)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                var sql = @" UPDATE users
                    SET chave = NULL
                    WHERE 
                          login = @email";

                await connection.ExecuteAsync(sql, new { email });
            }
        }

        /// <summary>
        /// The inner joins drop any user without a users_filiados row or a matching perfil row, and
        /// the method then returns null. If a user is linked to several companies, one row comes
        /// back per link, and FirstOrDefault takes the first in whatever order the database returns
        /// them.
        /// </summary>
        public async Task<Entities._Shared.User> FetchUser(int idUser)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {

                // IdProfileAccess and ProfileAccess are selected as NULL, so those properties keep
                // their null/default values. Dapper maps each column alias to the property of the
                // same name.
                var sql = $@" SELECT 
                            UF.codFiliado AS IdCompany
                           ,U.Id AS IdUsername
                           ,U.nome AS Username
                           ,U.login AS Email
                           ,U.tipo_perfil AS IdProfile
                           ,P.ds_perfil AS Profile       
                           ,NULL AS IdProfileAccess
                           ,NULL AS ProfileAccess
                    FROM 
                         users U
                    INNER JOIN
                          users_filiados UF ON UF.codUser = U.Id
                    INNER JOIN 
                          perfil P ON P.Id = U.tipo_perfil
                    WHERE 
                          U.Id = { idUser }";


                var user = await connection.QueryAsync<Entities._Shared.User>(sql);
                return user.FirstOrDefault();
            }
        }

        public async Task<Entities._Shared.User> FetchUser(string email)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {

                var sql = @" SELECT 
                            UF.codFiliado AS IdCompany
                           ,U.Id AS IdUsername
                           ,U.nome AS Username
                           ,U.login AS Email
                           ,U.tipo_perfil AS IdProfile
                           ,P.ds_perfil AS Profile       
                           ,NULL AS IdProfileAccess
                           ,NULL AS ProfileAccess
                    FROM 
                         users U
                    INNER JOIN
                          users_filiados UF ON UF.codUser = U.Id
                    INNER JOIN 
                          perfil P ON P.Id = U.tipo_perfil
                    WHERE 
                          U.Login = @email";

                var user = await connection.QueryAsync<Entities._Shared.User>(sql, new { email });
                return user.FirstOrDefault();
            }
        }

        /// <summary>
        /// Returns the users linked to idCompany through users_filiados that have the given
        /// profile, sorted by name. Name and login are trimmed before mapping.
        /// </summary>
        public async Task<IEnumerable<Entities._Shared.User>> FetchUsers(int idCompany, int idProfile)
        {
            var sql = $@"SELECT id as idUsername,
                                    TRIM(nome) as username,
                                    TRIM(login) as email,
                                    ultimoAcesso as lastAccess,
                                    dataCadastro as registered
                             FROM users
                             WHERE id in(       
                                         SELECT codUser 
                                         FROM users_filiados 
                                         WHERE codFiliado = {idCompany})
                             AND tipo_perfil = {idProfile}
                             ORDER BY nome ASC";

            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Dapper buffers query results by default, so the returned sequence can still be
                // read after the connection is disposed.
                return await connection.QueryAsync<Entities._Shared.User>(sql);
            }
        }

        public async Task<bool> UserExists(string email)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                var sql = "SELECT COUNT(*) FROM users WHERE login = @email";
                return await connection.ExecuteScalarAsync<bool>(sql, new { email });
            }
        }

        /// <summary>
        /// Returns true only when an id came back from the insert and a user with this login is
        /// then found by count. A zero id skips the affiliate insert and returns false.
        /// </summary>
        public async Task<bool> Create(Entities._Shared.User user)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                var result = false;

                var userId = await InsertNewUser(connection, user);

                // InsertNewUser returns 0 when its SELECT finds no row, because FirstOrDefault on
                // an empty int sequence yields 0.
                if (userId != null && userId > 0)
                {
                    await InsertUserAffiliate(user.IdCompany, connection, userId);

                    // This re-count is the final result, so the method reports whether the login
                    // exists after both inserts.
                    var sql = "SELECT COUNT(*) FROM users WHERE login = @email";
                    result = await connection.ExecuteScalarAsync<bool>(sql, new { email = user.Email });
                }

                return result;
            }

        }

        /// <summary>
        /// Writes the link between the new user and the company. Both values are written into the
        /// SQL text as quoted literals.
        /// </summary>
        private static async Task InsertUserAffiliate(int? idCompany, IDbConnection connection, int userId)
        {
            var sqlC = $@"INSERT INTO users_filiados(codFiliado, codUser)
                                VALUES('{idCompany}', '{userId}');";

            await connection.ExecuteAsync(sqlC);
        }

        /// <summary>
        /// Runs the INSERT and a SELECT as one batch, then reads back the Id of the first row whose
        /// login matches the new email.
        /// </summary>
        private static async Task<int> InsertNewUser(IDbConnection connection, Entities._Shared.User user)
        {
            // perfilDegustacao stores 'Y' or 'N' from the IsTrial flag.
            var isTrial = user.IsTrial ? "Y" : "N";
            // dataCadastro comes from the application's local clock, formatted as "yyyy-MM-dd
            // HH:mm:ss", and not from the database clock.
            var sql = $@"INSERT INTO users (login, nome, tipo_perfil, dataCadastro, perfilDegustacao)
                                VALUES(@email, @username, '{user.IdProfile}', '{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}', '{isTrial}');
                    SELECT Id FROM users WHERE login = @email; ";
            
            var result = await connection.QueryAsync<int>(sql, new { email = user.Email, username = user.Username });
            
            return result.FirstOrDefault();
        }

        /// <summary>
        /// Issues the same password UPDATE as UpdatePassword.
        /// </summary>
        public async Task Edit(Entities._Shared.Login user)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                var sql = @"UPDATE users
                       SET senha = @password
                       WHERE 
                        login = @email";

                // The anonymous members take the property names password and email, which is how
                // they bind to @password and @email.
                await connection.ExecuteAsync(sql, new { user.password, user.email });
            }
        }

        /// <summary>
        /// The Guid is written in its default hyphenated text form. IsValid later compares a key
        /// string against that stored text.
        /// </summary>
        public async Task SaveToken(string email, Guid guid)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                var sql = $@"UPDATE users
                       SET chave = '{guid}'
                       WHERE 
                        login = @email";

                await connection.ExecuteAsync(sql, new { email });
            }
        }

        public async Task Delete(int id)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Both deletes run in one ExecuteAsync call: first the users row, then every
                // users_filiados row for the same id.
                var sql = $@"DELETE
                       FROM users
                       WHERE Id = '{id}';
                       
                       DELETE
                       FROM users_filiados
                       WHERE codUser = '{id}';";

                await connection.ExecuteAsync(sql);
            }
        }

        /// <summary>
        /// Removes every user_profile row for the user, whatever the profile. Any exception,
        /// including a failure to connect, becomes false.
        /// </summary>
        public async Task<bool> DeleteUserMenu(int idUser)
        {

            try
            {
                using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
                {
                    var sql = $@"DELETE FROM [dbo].[user_profile]
                            WHERE [IdUser] = {idUser};";

                    await connection.ExecuteAsync(sql);
                }

                return true;
            }
            catch (Exception)
            {

                return false;
            }
        }

        /// <summary>
        /// Lists the idUser values that have idProfile 20 in user_profile.
        /// </summary>
        public async Task<List<int>> FetchAllResponsavelMenu()
        {

            try
            {
                using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
                {
                    var sql = @"SELECT
                                 [idUser]
                            FROM [quavomex_auth].[dbo].[user_profile]
                            WHERE [idProfile] = 20;";

                    return (await connection.QueryAsync<int>(sql)).ToList();
                }

            }
            catch (Exception)
            {

                // Null here marks a failure, which callers can tell apart from an empty list that
                // means no matching users.
                return null;
            }


        }

        /// <summary>
        /// Adds one user/profile pair. It returns false when the insert throws, for example on a
        /// constraint violation or a connection error.
        /// </summary>
        public async Task<bool> InsertResponsavelMenu(int idUser, int idProfile)
        {
            try
            {
                using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
                {
                    var sql = $@"INSERT INTO [dbo].[user_profile]
                                ([idUser]
                                ,[idProfile])
                            VALUES
                                ({idUser}
                                ,{idProfile});";

                    await connection.ExecuteAsync(sql);
                }

                return true;
            }
            catch (Exception)
            {

                return false;
            }
        }

        /// <summary>
        /// Deletes only the row matching both idUser and idProfile, so other profiles of the same
        /// user stay.
        /// </summary>
        public async Task<bool> DeleteResponsavelMenu(int idUser, int idProfile)
        {
            try
            {
                using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
                {
                    var sql = $@"DELETE FROM [dbo].[user_profile]
                            WHERE [IdUser] = {idUser} AND [IdProfile] = {idProfile};";

                    await connection.ExecuteAsync(sql);
                }

                return true;
            }
            catch (Exception)
            {

                return false;
            }
        }

        /// <summary>
        /// Works on the QUAVOMEX database, keyed by IdUsuario, not on the AUTH profile table.
        /// </summary>
        public async Task<bool> DeleteAnuncianteResponsavel(int id)
        {
            // Any exception is swallowed and reported as false, the same as in the user_profile
            // methods.
            try
            {
                using (IDbConnection connection = BaseRepository.ConnectionSQL("QUAVOMEX"))
                {
                    var sql = $@"DELETE FROM [dbo].[AnuncianteResponsavel]
                       WHERE [IdUsuario] = {id};";

                    await connection.ExecuteAsync(sql);
                }

                return true;

            }
            catch (Exception)
            {

                return false;
            }
        }
    }
}
