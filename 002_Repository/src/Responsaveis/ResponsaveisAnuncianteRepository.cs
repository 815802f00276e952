/*
 * Reads and maintains the AnuncianteResponsavel rows that link users to an advertiser for a
 * company and a vehicle flag, and lists the advertisers a profile can see. Every method opens its
 * own connection named "CYSATIX" and disposes it when done. GetAll lets exceptions propagate. The
 * writing methods catch any exception and report it as false, and Get reports it as null. Create
 * and the filtered Delete take an optional transaction and, when given one, run on its connection,
 * so a caller can group a delete and the inserts into one unit of work.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Dapper;
using Entities._Shared;
using Entities.Responsaveis;
using Entities._Enum;

namespace Repository.Responsaveis
{
    public class ResponsaveisAnuncianteRepository
    {
        public async Task<IEnumerable<ResponsaveisAnunciante>> GetAll(int idEmpresa, int idPerfil)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                string query = string.Empty;

                // Profiles above 1 see every advertiser sorted by name. Profile 1 or lower sees
                // only the advertisers linked through AnuncianteConta to the agency idEmpresa, in
                // no set order.
                if (idPerfil > 1)
                {
                    query = @"
                    SELECT  idAnunciante,
		                    Anunciante AS nome
                    FROM anunciante
                    ORDER BY Anunciante";
                }
                else
                {
                    query = $@"
                    SELECT A.[IdAnunciante]
                          ,A.[Anunciante] AS nome
                    FROM [cysatix].[dbo].[AnuncianteConta] AC
                    INNER JOIN [cysatix].[dbo].[Anunciante] A ON A.IdAnunciante = AC.IdAnunciante
                    WHERE IdAgencia = {idEmpresa}";
                }

                // Dapper maps columns by name, so the aliases (such as nome) have to match
                // properties of the result type.
                var response = await connection.QueryAsync<ResponsaveisAnunciante>(query);

                return response;
            }
        }

        public async Task<IEnumerable<User>> Get(int idAnunciante, int idEmpresa, bool veiculo)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                // The bool is turned into 1 or 0 before it goes into the SQL text, because Veiculo
                // is compared with a number there.
                int isVeiculo = veiculo ? 1 : 0;

                try
                {
                    string query = $@"
                    SELECT  IdUsuario AS IdUsername,
                            Nome AS Username,
		                    Email AS Email
                    FROM AnuncianteResponsavel
                    WHERE IdAnunciante = {idAnunciante}
                          AND IdEmpresa = {idEmpresa}
                          AND Veiculo = {isVeiculo}";

                    var response = await connection.QueryAsync<User>(query);

                    return response;
                }
                catch (Exception ex)
                {
                    // Any failure, including a connection error, yields null rather than an empty
                    // list, so callers have to check for null.
                    return null;
                }

            }
        }

        /// <summary>
        /// Inserts one row per user. The vehicle flag is 1 for any profile other than 1. Inside the
        /// given transaction when there is one.
        /// </summary>
        public async Task<bool> Create(ResponsaveisAnunciante anunciante, IDbTransaction transaction = null)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                // A failure returns false, but without a transaction the rows inserted earlier in
                // the loop are kept.
                try
                {
                    // Example: an IdPerfil equal to Perfil.Administrador gives 0, and any other
                    // value gives 1. The same flag is written for every user in the list.
                    int veiculo = (anunciante.IdPerfil != (int)Perfil.Administrador) ? 1 : 0;

                    // Each user becomes one row. An empty Users list inserts nothing and still
                    // returns true. A null Username or Email makes Trim throw, which ends the loop
                    // with false.
                    foreach (var item in anunciante.Users)
                    {


                        string query = @"INSERT INTO [dbo].[AnuncianteResponsavel]
                                       ([IdAnunciante]
                                       ,[IdEmpresa]
                                       ,[IdUsuario]
                                       ,[Nome]
                                       ,[Email]
                                       ,[Veiculo])
                                 VALUES(@IdAnunciante
                                        ,@IdEmpresa
                                        ,@IdUsername
                                        ,@Username
                                        ,@Email
                                        ,@veiculo);";

                        // With a transaction, the insert runs on the transaction's connection and
                        // is enlisted in it. Otherwise the connection opened above is used and
                        // each insert stands on its own.
                        await (transaction?.Connection ?? connection).ExecuteAsync(query, new
                        {
                            anunciante.IdAnunciante,
                            anunciante.IdEmpresa,
                            item.IdUsername,
                            Username = item.Username.Trim(),
                            Email = item.Email.Trim(),
                            veiculo
                        }, transaction);
                    }

                    return true;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Removes every responsible row of the advertiser across all companies and both flag
        /// values, outside any transaction. It returns true even when no row matched, and false
        /// only on an exception.
        /// </summary>
        public async Task<bool> Delete(int idAnunciante)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                try
                {
                    string query = $@"DELETE FROM AnuncianteResponsavel 
                                                         WHERE IdAnunciante = {idAnunciante};";

                    await connection.ExecuteAsync(query);

                    return true;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Removes only the rows matching the company and vehicle flag, inside the given transaction
        /// when there is one.
        /// </summary>
        public async Task<bool> Delete(int idAnunciante, int idEmpresa, bool veiculo, IDbTransaction transaction = null)
        {
            // Same conversion of the flag to 1 or 0 as in Get, so a row that Create wrote with
            // flag 1 is matched by veiculo true.
            int isVeiculo = veiculo ? 1 : 0;

            using (IDbConnection connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                try
                {
                    string query = $@"DELETE FROM AnuncianteResponsavel 
                                                         WHERE IdAnunciante = {idAnunciante} 
                                                               AND IdEmpresa = {idEmpresa} 
                                                               AND Veiculo = {isVeiculo}";

                    // Passing the transaction ties the delete to the caller's unit of work. The
                    // result is true whether or not any row was removed.
                    await (transaction?.Connection ?? connection).ExecuteAsync(query, transaction: transaction);

                    return true;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
        }


    }
}
