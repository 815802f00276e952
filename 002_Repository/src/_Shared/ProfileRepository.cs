/*
 * Reads and changes profiles and profile-to-area links in the database reached through
 * ConnectionSQL("AUTH"). ObterPerfis is the exception: it reads the perfil table over MySQL. The
 * Exists methods turn a COUNT into a bool. The write methods run one statement each and report
 * success as a bool, returning false whenever any exception is thrown. Each call opens and
 * disposes its own connection, so writes share no transaction.
 */
using Dapper;
using Entities._Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Repository._Shared
{
    public class ProfileRepository
    {

        public async Task<IEnumerable<KeyValuePair<int, string>>> ObterPerfis()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Pairs are built from the columns aliased key and value, matching the
                // KeyValuePair constructor.
                string query = "SELECT id as 'key', ds_perfil as 'value' FROM perfil ORDER BY ds_perfil ASC";
                return await connection.QueryAsync<KeyValuePair<int, string>>(query);
            }
        }

        public async Task<IEnumerable<Profile>> GetAll()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                // A correlated subquery fills system with the description of the row in system
                // whose id equals the profile's idSystem. It is NULL when no such row exists. The
                // id alias idProfile reaches the IdProfile property because Dapper matches column
                // names without regard to case.
                string query = "\r\n                    SELECT  id as idProfile,\r\n\t\t                    (SELECT description FROM system WHERE id = idSystem) as system,\r\n\t\t                    idSystem,\r\n\t\t                    description\r\n                    FROM profile\r\n                    ORDER BY description";
                return await connection.QueryAsync<Profile>(query);
            }
        }

        public async Task<IEnumerable<Profile>> GetBySystem(int idSystem)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                // Same projection as GetAll, limited to one idSystem formatted into the text, for
                // example 4 gives idSystem = 4. No ORDER BY is applied here.
                string query = string.Format("\r\n                    SELECT  id as idProfile,\r\n\t\t                    (SELECT description FROM system WHERE id = idSystem) as system,\r\n\t\t                    idSystem,\r\n\t\t                    description\r\n                    FROM profile\r\n                    WHERE idSystem = {0}", idSystem);
                return await connection.QueryAsync<Profile>(query);
            }
        }

        public async Task<bool> ProfileExists(Profile profile)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                string query = "SELECT COUNT(*) FROM profile WHERE idSystem = @idSystem AND description = @description";
                // ExecuteScalarAsync converts the count to bool, so 0 gives false and any positive
                // count, such as 1 or 2, gives true.
                return await connection.ExecuteScalarAsync<bool>(query, new { idSystem = profile.idSystem, description = profile.description });
            }
        }

        public async Task<bool> ProfileAreaExists(ProfilesArea profilesarea)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                string query = "SELECT COUNT(*) FROM profile_area WHERE idProfile = @idProfile AND idArea = @idArea";
                // ProfilesArea stores the profile id in idParent and the area in IdMenuTopic. They
                // map to the idProfile and idArea columns.
                return await connection.ExecuteScalarAsync<bool>(query, new { idProfile = profilesarea.idParent, idArea = profilesarea.IdMenuTopic });
            }
        }

        public async Task<bool> Create(Profile profile)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                // true only means the statement ran without throwing. Any error becomes false, and
                // the exception itself is discarded.
                try
                {
                    string query = "INSERT INTO profile (idSystem, description)\r\n                                VALUES(@idSystem, @description);";
                    await connection.ExecuteAsync(query, new { idSystem = profile.idSystem, description = profile.description });
                    return true;

                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public async Task<bool> Update(Profile profile)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                try
                {
                    string query = "UPDATE profile\r\n                           SET idSystem = @idSystem,\r\n                              description = @description\r\n                         WHERE id = @idProfile";
                    // An update whose IdProfile matches no row still returns true, because the
                    // affected row count is not checked.
                    await connection.ExecuteAsync(query, new { idSystem = profile.idSystem, description = profile.description, idProfile = profile.IdProfile });
                    return true;

                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public async Task<bool> Delete(int idProfile)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                try
                {
                    // The id is formatted into the statement. A missing id deletes nothing and
                    // still returns true.
                    string query = string.Format("DELETE FROM profile WHERE id = {0}", idProfile);
                    await connection.ExecuteAsync(query);
                    return true;

                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public async Task<bool> CreateProfileArea(ProfilesArea profilearea)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                try
                {
                    string query = "INSERT INTO profile_area (idProfile, idArea)\r\n                                VALUES(@idProfile, @idArea);";
                    // Uses the same idParent to idProfile and IdMenuTopic to idArea mapping as
                    // ProfileAreaExists.
                    await connection.ExecuteAsync(query, new { idProfile = profilearea.idParent, idArea = profilearea.IdMenuTopic });
                    return true;

                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public async Task<bool> DeleteProfileArea(int idParent, int idMenuTopic)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                try
                {
                    // Removes only the link matching both ids. For example, 2 and 9 delete the row
                    // with idProfile 2 and idArea 9.
                    string query = string.Format("DELETE FROM profile_area WHERE idProfile = {0} and idArea = {1}", idParent, idMenuTopic);
                    await connection.ExecuteAsync(query);
                    return true;

                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
