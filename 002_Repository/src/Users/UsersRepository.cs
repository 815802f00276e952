/*
 * Lists users with tipo_perfil 2 from MySQL together with the profile each holds on the "AUTH" SQL
 * connection, and changes a user's profile there. The two result sets come from separate
 * connections, so GetAll runs both queries and joins them in memory on IdUsername.
 */
using Dapper;
using Entities._Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Repository.Users
{
    public class UsersRepository
    {
        public async Task<IEnumerable<User>> GetAll()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                var sql = @"
                    SELECT id as idUsername,
                            TRIM(nome) as username,
                            TRIM(login) as email,
                            ultimoAcesso as lastAccess,
                            dataCadastro as registered
                     FROM users
                     WHERE tipo_perfil = 2
                     ORDER BY username ASC";

                var result = await connection.QueryAsync<User>(sql);

                // Opens the "AUTH" connection while the MySQL one is still held by the using
                // block; the two queries run one after the other.
                var usersPermissions = await GetAllUsersPermissions();

                // Left outer join: a user with no permission row is paired with an empty User, so
                // IdProfile and Profile keep their default values. A user with several permission
                // rows appears once per row. The final order is by the trimmed name.
                return result.GroupJoin(usersPermissions,
                            r => r.IdUsername,
                            p => p.IdUsername,
                            (r, a) => new { r, a })
                                .SelectMany(a => a.a.DefaultIfEmpty(new User()),
                                    (a, b) => new User()
                                    {
                                        IdUsername = a.r.IdUsername,
                                        Username = a.r.Username,
                                        Email = a.r.Email,
                                        IdProfile = b.IdProfile,
                                        Profile = b.Profile,
                                        LastAccess = a.r.LastAccess,
                                        Registered = a.r.Registered
                                    })
                        .OrderBy(a => a.Username).ToList();
            }
        }

        public async Task<IEnumerable<User>> GetAllUsersPermissions()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                // The LEFT JOIN keeps assignments whose idProfile has no matching profile row, and
                // their Profile comes back null.
                var sql = @"SELECT idUser as IdUsername, idProfile, description as Profile
                                      FROM user_profile
                                      LEFT JOIN profile ON user_profile.idProfile = profile.id";

                return await connection.QueryAsync<User>(sql);
            }
        }
        
        public async Task<bool> Update(User user)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                try
                {
                    string sql = @"UPDATE user_profile
                           SET idProfile = @IdProfile
                         WHERE idUser = @IdUsername";

                    // True is returned whenever the statement runs, however many rows it changed.
                    // A user without a user_profile row does not get one created.
                    await connection.ExecuteAsync(sql, new { user.IdProfile, user.IdUsername });

                    return true;
                }
                catch (Exception ex)
                {
                    // Any exception thrown inside the try becomes false, and nothing is logged.
                    return false;
                }
            }
        }

    }
}
