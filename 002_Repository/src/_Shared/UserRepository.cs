/*
 * Authenticates users and fills in their company data from MySQL, records the last access and
 * reads permission URIs from a SQL Server auth database. Login matches the email with the
 * password, or with a given user id. It then checks that the company linked to the user's profile
 * is active. FetchCompany or FetchVehicle then copy the company name, access level and state
 * permissions onto the User that Login returned. The IdProfile read in Login decides which
 * affiliate table every later step reads. Each method opens and disposes its own connection.
 */
using Dapper;
using Entities._Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Repository._Shared
{
    public class UserRepository
    {
        /// <summary>
        /// login.email and login.password are sent as Dapper parameters. idUsername defaults to 0,
        /// which keeps the password check.
        /// </summary>
        public async Task<User> Login(Login login, int? idUsername = 0)
        {
            string whereExtension = "U.Senha = @Password";

            // With a positive idUsername, e.g. 12, the condition becomes "U.Id = 12", so the user
            // is matched by email plus id and no password is compared. Null or 0 keep "U.Senha =
            // @Password".
            if (idUsername > 0 && idUsername != null)
            {
                whereExtension = string.Format("U.Id = {0}", idUsername);
            }

            try
            {
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    // The two INNER JOINs mean a user with no users_filiados link or no perfil row
                    // is not found. isTrial is the position of 'Y' in perfilDegustacao, 0 when
                    // absent. IdProfileAccess and ProfileAccess are left NULL here and can only be
                    // filled by FetchCompany or FetchVehicle.
                    string command = @" SELECT 
                            UF.codFiliado AS IdCompany
                           ,U.Id AS IdUsername
                           ,U.nome AS Username
                           ,INSTR(U.perfilDegustacao, 'Y') as isTrial
                           ,U.login AS Email
                           ,U.tipo_perfil AS IdProfile
                           ,U.dataCadastro AS Registered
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
                          U.Login = @Email AND
                          " + whereExtension;

                    var result = await connection.QueryAsync<User>(command, new { Email = login.email, Password = login.password });

                    // When several users_filiados rows match, only the first is used, so IdCompany
                    // comes from that row.
                    User user = result.FirstOrDefault();

                    // A wrong email or password returns null before any company check runs.
                    if (user is null)
                        return null;

                    // IdProfile picks the affiliate table checked for an active company. Each
                    // query returns the company name as Key and 1 or 0 as Value, at most one row.
                    switch (user.IdProfile)
                    {

                        case 1: // CONSUMO
                            command = string.Format(@"SELECT 
                                        nomeFiliado AS 'Key',
                                        CASE 
                                            WHEN status = 'A' THEN 1
                                            ELSE 0
                                        END AS 'Value'
                                    FROM filiado_consumo
                                    WHERE codFiliado = {0}
                                    LIMIT 1", user.IdCompany);
                            break;
                        case 2: // WEB
                            command = string.Format(@"SELECT
                                        razao_social AS 'Key',
                                        ativo AS 'Value'
                                    FROM filiado_web F                           
                                    WHERE F.cod_editor = {0}
                                    LIMIT 1", user.IdCompany);
                            break;
                        case 3: // IMPRESSO
                            command = string.Format(@"SELECT 
                                        nomeFiliado AS 'Key',
                                        CASE 
                                            WHEN status = 'A' THEN 1
                                            ELSE 0
                                        END AS 'Value'
                                    FROM filiado_impresso
                                    WHERE codFiliado = {0}
                                    LIMIT 1", user.IdCompany);
                            break;
                        case 4: // STREAMING
                            command = string.Format(@"SELECT
                                        Filiado AS 'Key',
                                        Ativo AS 'Value'
                                    FROM filiado_streaming
                                    WHERE IdFiliado = {0}
                                    LIMIT 1", user.IdCompany);
                            break;
                        // Profile 5 reads a fixed filiado_web row rather than the user's own
                        // IdCompany.
                        case 5:
                            command = @"SELECT
                                        razao_social AS 'Key',
                                        ativo AS 'Value'
                                    FROM filiado_web
                                    WHERE cod_editor = 47
                                    LIMIT 1";
                            break;
                    }

                    // Rows map to KeyValuePair<string,int> through the Key and Value aliases.
                    var entityCompanyCurrent = await connection.QueryAsync<KeyValuePair<string, int>>(command);
                    var CompanyCurrent = entityCompanyCurrent.FirstOrDefault();

                    // KeyValuePair is a struct, so when no row comes back FirstOrDefault gives a
                    // default pair with Value 0. That refuses the login just as an inactive
                    // company does.
                    if (CompanyCurrent.Value == 0)
                        return null;

                    return user;
                }
            }
            catch (Exception ex)
            {
                // An exception from the connection or from either query is written to the console
                // and turned into null, so callers see it as a failed login.
                System.Console.WriteLine(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Takes a User from Login and copies company fields onto it from the affiliate table of
        /// its profile. Only active rows (Status 'A', or ativo/Ativo 1) are read, so an inactive
        /// company makes the method return null.
        /// </summary>
        public async Task<User> FetchCompany(User user)
        {
            string command = string.Empty;

            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // CONSUMO
                if (user.IdProfile == 1)
                {
                    // Permissions joins estado1, estado2 and estado3 with commas, e.g. 35, 33 and
                    // 31 give "35,33,31". MySQL CONCAT returns NULL if any of them is NULL. Only
                    // this profile selects IdProfileAccess, ProfileAccess and non-NULL access
                    // fields.
                    command = string.Format(@"SELECT 
                                     FC.nomeFiliado AS Company
                                    ,FC.codPerfilConsumo AS IdProfileAccess
                                    ,PC.descricaoConsumo AS ProfileAccess
                                    ,FC.catContribuicao AS IdAccess
                                    ,TP.dsContribuicao AS Access
                                    ,CAST(CONCAT(FC.estado1,',',FC.estado2,',',FC.estado3) AS CHAR) AS Permissions
                                 FROM 
                                    filiado_consumo FC
                                 INNER JOIN 
                                    tipo_contribuicao TP ON TP.codContribuicao = FC.catContribuicao
                                 INNER JOIN 
                                    perfil_consumo PC ON PC.codPerfilConsumo = FC.codPerfilConsumo
                                 WHERE 
                                    FC.codFiliado = {0}
                                    AND FC.Status = 'A'", user.IdCompany);
                }

                // WEB
                if (user.IdProfile == 2 || user.IdProfile == 5)
                {
                    // Profiles 2 and 5 share this query, both keyed on the user's own IdCompany.
                    command = string.Format(@"SELECT 
                                     razao_social AS Company
                                    ,NULL AS IdAccess
                                    ,NULL AS Access
                                    ,NULL AS Permissions
                                 FROM 
                                    filiado_web
                                 WHERE 
                                    cod_editor = {0}
                                    AND ativo = 1", user.IdCompany);
                }

                // IMPRESSO
                if (user.IdProfile == 3)
                {
                    command = string.Format(@"SELECT 
                                     nomeFiliado AS Company
                                    ,NULL AS IdAccess
                                    ,NULL AS Access
                                    ,NULL AS Permissions
                                 FROM 
                                    filiado_impresso
                                 WHERE 
                                    codFiliado = {0}
                                    AND Status = 'A'", user.IdCompany);
                }

                // STREAMING
                if (user.IdProfile == 4)
                {
                    command = string.Format(@"SELECT 
                                     Filiado AS Company
                                    ,NULL AS IdAccess
                                    ,NULL AS Access
                                    ,NULL AS Permissions
                                 FROM 
                                    filiado_streaming
                                 WHERE 
                                    IdFiliado = {0}
                                    AND Ativo = 1", user.IdCompany);
                }

                // Rows map onto a separate User object that only carries the aliased columns.
                var result = await connection.QueryAsync<User>(command);
                var entityCompanyCurrent = result.FirstOrDefault();

                if (entityCompanyCurrent is null)
                {
                    return null;
                }

                // COMPANY
                user.CompanyPermissions = entityCompanyCurrent.Permissions;
                user.Company = entityCompanyCurrent.Company;
                user.IdAccess = entityCompanyCurrent.IdAccess;
                user.Access = entityCompanyCurrent.Access;
                // None of the queries here selects Status, so this copies whatever value the
                // mapped User starts with.
                user.Status = entityCompanyCurrent.Status;

                // PROFILE
                if (entityCompanyCurrent.Permissions != null)
                {
                    // Profile-access fields are copied only when Permissions is non-null. Given
                    // the queries above, that can only happen for profile 1 with all three state
                    // columns set.
                    user.IdProfileAccess = entityCompanyCurrent.IdProfileAccess;
                    user.ProfileAccess = entityCompanyCurrent.ProfileAccess;
                    // With IdAccess 3, the permission list just copied into CompanyPermissions is
                    // cleared again.
                    if (user.IdAccess == 3)
                        user.CompanyPermissions = null;
                }
            }

            // The User passed in is updated in place and returned.
            return user;
        }

        /// <summary>
        /// Runs the same four profile queries as FetchCompany and copies the same company fields
        /// onto the given User. It returns null when no active company row is found.
        /// </summary>
        public async Task<User> FetchVehicle(User user)
        {
            string command = string.Empty;

            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // CONSUMO
                if (user.IdProfile == 1)
                {
                    command = string.Format(@"SELECT 
                                     FC.nomeFiliado AS Company
                                    ,FC.codPerfilConsumo AS IdProfileAccess
                                    ,PC.descricaoConsumo AS ProfileAccess
                                    ,FC.catContribuicao AS IdAccess
                                    ,TP.dsContribuicao AS Access
                                    ,CAST(CONCAT(FC.estado1,',',FC.estado2,',',FC.estado3) AS CHAR) AS Permissions
                                 FROM 
                                    filiado_consumo FC
                                 INNER JOIN 
                                    tipo_contribuicao TP ON TP.codContribuicao = FC.catContribuicao
                                 INNER JOIN 
                                    perfil_consumo PC ON PC.codPerfilConsumo = FC.codPerfilConsumo
                                 WHERE 
                                    FC.codFiliado = {0}
                                    AND FC.Status = 'A'", user.IdCompany);
                }

                // WEB
                if (user.IdProfile == 2 || user.IdProfile == 5)
                {
                    command = string.Format(@"SELECT 
                                     razao_social AS Company
                                    ,NULL AS IdAccess
                                    ,NULL AS Access
                                    ,NULL AS Permissions
                                 FROM 
                                    filiado_web
                                 WHERE 
                                    cod_editor = {0}
                                    AND ativo = 1", user.IdCompany);
                }

                // IMPRESSO
                if (user.IdProfile == 3)
                {
                    command = string.Format(@"SELECT 
                                     nomeFiliado AS Company
                                    ,NULL AS IdAccess
                                    ,NULL AS Access
                                    ,NULL AS Permissions
                                 FROM 
                                    filiado_impresso
                                 WHERE 
                                    codFiliado = {0}
                                    AND Status = 'A'", user.IdCompany);
                }

                // STREAMING
                if (user.IdProfile == 4)
                {
                    command = string.Format(@"SELECT 
                                     Filiado AS Company
                                    ,NULL AS IdAccess
                                    ,NULL AS Access
                                    ,NULL AS Permissions
                                 FROM 
                                    filiado_streaming
                                 WHERE 
                                    IdFiliado = {0}
                                    AND Ativo = 1", user.IdCompany);
                }

                var result = await connection.QueryAsync<User>(command);
                var entityCompanyCurrent = result.FirstOrDefault();

                if (entityCompanyCurrent is null)
                {
                    return null;
                }

                // COMPANY
                user.CompanyPermissions = entityCompanyCurrent.Permissions;
                user.Company = entityCompanyCurrent.Company;
                user.IdAccess = entityCompanyCurrent.IdAccess;
                user.Access = entityCompanyCurrent.Access;
                user.Status = entityCompanyCurrent.Status;

                // PROFILE
                if (entityCompanyCurrent.Permissions != null)
                {
                    user.IdProfileAccess = entityCompanyCurrent.IdProfileAccess;
                    user.ProfileAccess = entityCompanyCurrent.ProfileAccess;
                    // Here IdAccess 3 clears user.Permissions, while CompanyPermissions keeps the
                    // list copied above.
                    if (user.IdAccess == 3)
                        user.Permissions = null;
                }
            }

            return user;
        }

        public async Task InsertLastAccess(User user)
        {

            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // ultimoAcesso is set to the server's local time in yyyy-MM-dd HH:mm:ss, 24-hour
                // form, on the row whose id is user.IdUsername.
                string command = $@"
                        UPDATE users
                        SET ultimoAcesso = '{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}'
                        WHERE id = {user.IdUsername}";

                await connection.ExecuteAsync(command);
            }
        }

        public async Task<string> FetchPermissions(int idUser)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("AUTH"))
            {
                // Uses the SQL Server "AUTH" connection. FOR XML PATH('') concatenates ',' + uri
                // for each of the user's profile areas into one string, and STUFF removes its
                // first character, the leading comma. For example, uris "/a" and "/b" give
                // ",/a,/b", then "/a,/b".
                string command = $@"SELECT 
                        STUFF(
	                        (SELECT ',' + uri
		                        FROM user_profile up
		                        INNER JOIN profile_area pa
		                        ON up.idProfile = pa.idProfile
		                        INNER JOIN area a
		                        ON a.id = pa.idArea
		                        WHERE idUser = {idUser} 
		                        For XML PATH ('')
	                        )
                        , 1, 1, '')";

                var result = await connection.QueryAsync<string>(command);

                // With no matching areas the subquery is NULL, so the method returns null rather
                // than an empty string. FOR XML also escapes characters such as & as &amp; in the
                // result.
                return result.FirstOrDefault();
            }
        }
    }
}
