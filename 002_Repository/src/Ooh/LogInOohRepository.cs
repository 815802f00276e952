/*
 * Looks up a user in the OOH Usuario table by exact Login and Senha match, with both values bound
 * as Dapper parameters. Get returns the login as Username, while Post returns the Nome column as
 * Name instead. Both give null when no row matches, and the first row when several do.
 */
#pragma warning disable CS8603
using Dapper;
using Entities.Ooh;
using Entities._Shared;
using System.Data;
using System.Linq;

namespace Repository.Ooh;

public class LogInOohRepository
{
    public UserOoh Get(FilterLogIn filter)
    {
        using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
        {
            var command = @"SELECT 
	                 [IdUsuario] AS IdUser
                    ,[Login] AS Username
                    ,[IdPerfil] AS IdProfile
                  FROM 
	                [mooh].[dbo].[Usuario]
                  WHERE 
	                [Login] = @Username
	                AND [Senha] = @Password;";

            // The anonymous object's property names Username and Password bind to the @Username
            // and @Password placeholders.
            return connection.Query<UserOoh>(command, new { filter.Username, filter.Password }).FirstOrDefault();
        }
    }
    public UserOoh Post(FilterLogIn filter)
    {
        using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
        {
            var command = @"SELECT 
	                 [IdUsuario] AS IdUser
                    ,[Nome] AS Name
                    ,[IdPerfil] AS IdProfile
                  FROM 
	                [mooh].[dbo].[Usuario]
                  WHERE 
	                [Login] = @Username
	                AND [Senha] = @Password;";

            return connection.Query<UserOoh>(command, new { filter.Username, filter.Password }).FirstOrDefault();
        }
    }
}
