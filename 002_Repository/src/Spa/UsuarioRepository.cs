/*
 * Reads and writes user settings across two stores. UsuarioConfig, Cores and Gerente sit on the
 * SQL Server connection named "SPA", while users and users_filiados sit on MySQL. A user's name
 * and login come from MySQL, and their colour and flags come from UsuarioConfig; the two are
 * linked by IdUsuario. Every method opens and disposes its own connection, except the SaveUsuario
 * overload that takes a transaction, which runs on the caller's transaction and leaves commit and
 * disposal to the caller. Apart from the colour, values are written into the SQL text with
 * string.Format.
 */
using Dapper;
using Entities.Spa;
using Repository;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Repository.Spa
{
    public class UsuarioRepository
    {
        /// <summary>
        /// Returns every UsuarioConfig row for one user, or an empty sequence when there are none.
        /// </summary>
        public async Task<IEnumerable<UsuarioConfig>> GetUsuarioConfig(int idUsuario)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("SPA"))
            {
                string sql = string.Format(@"SELECT
                         IdUsuarioConfig
                        ,IdUsuario
                        ,Cor
                        ,Agendar
                        ,Elaborar
                        ,Aprovar
                        ,Manutencao
                    FROM UsuarioConfig
                    WHERE IdUsuario = {0}", idUsuario);

                // The query is awaited inside the using block, so the connection stays open until
                // all rows are read.
                return await connection.QueryAsync<UsuarioConfig>(sql);
            }
        }

        public async Task<IEnumerable<UsuarioConfig>> GetUsuarioConfigList()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("SPA"))
            {
                string sql = @"SELECT
                         IdUsuarioConfig
                        ,IdUsuario
                        ,Cor
                        ,Agendar
                        ,Elaborar
                        ,Aprovar
                        ,Manutencao
                    FROM UsuarioConfig";

                return await connection.QueryAsync<UsuarioConfig>(sql);
            }
        }

        /// <summary>
        /// Returns the HEX value of every Cores row, in no set order.
        /// </summary>
        public async Task<IEnumerable<string>> GetCores()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("SPA"))
            {
                string sql = @"SELECT
                         HEX
                    FROM Cores";

                return await connection.QueryAsync<string>(sql);
            }
        }

        /// <summary>
        /// Returns the colours already in use, one per UsuarioConfig row, with duplicates kept.
        /// </summary>
        public async Task<IEnumerable<string>> GetUsuarioCorList()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("SPA"))
            {
                string sql = @"SELECT
                         Cor
                    FROM UsuarioConfig";

                return await connection.QueryAsync<string>(sql);
            }
        }

        /// <summary>
        /// Returns the rows with Elaborar = 1. When canAgendar is false, the list is narrowed to
        /// the caller's own idUsuario, so it holds only that user's rows.
        /// </summary>
        public async Task<IEnumerable<UsuarioConfig>> GetAuditorConfigList(int idUsuario, bool canAgendar)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("SPA"))
            {
                string sql = @"SELECT
                         IdUsuarioConfig
                        ,IdUsuario
                        ,Cor
                        ,Agendar
                        ,Elaborar
                        ,Aprovar
                        ,Manutencao
                    FROM UsuarioConfig
                    WHERE Elaborar = 1";

                if (!canAgendar)
                {
                    sql += string.Format(" AND IdUsuario = {0}", idUsuario);
                }

                return await connection.QueryAsync<UsuarioConfig>(sql);
            }
        }

        /// <summary>
        /// Lists MySQL users linked to filiado code 47 whose login ends in a fixed domain, sorted
        /// by name. The comma join returns a user once for each matching users_filiados row.
        /// </summary>
        public async Task<IEnumerable<Usuario>> GetUsuarioBaseList()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string sql = @"
                    SELECT 
                         u.Id as IdUsuario
                        ,u.nome as Nome
                        ,u.login as Email
                    FROM users u,
	                     users_filiados uf
                   where u.Id = uf.codUser
                     and u.login like '%@member-org.example'
                     and uf.codFiliado = 47
                    ORDER BY Nome";

                return await connection.QueryAsync<Usuario>(sql);
            }
        }

        /// <summary>
        /// Returns the IdUsuario of the Gerente row with the latest Inicio. An empty table gives 0,
        /// because FirstOrDefault on int returns 0.
        /// </summary>
        public async Task<int> GetIdGerente()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("SPA"))
            {
                string sql = @"SELECT TOP 1 IdUsuario FROM Gerente ORDER BY Inicio DESC";

                return (await connection.QueryAsync<int>(sql)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Looks up the user by id alone, without the domain and filiado conditions that GetUsuario
        /// applies. Returns null when no user has that id.
        /// </summary>
        public async Task<Usuario> GetBaseUsuario(int idUsuario)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string sql = string.Format(@"
                    SELECT 
                         u.Id as IdUsuario
                        ,u.nome as Nome
                        ,u.login as Email
                    FROM users u
                   where u.Id = {0}", idUsuario);

                return (await connection.QueryAsync<Usuario>(sql)).FirstOrDefault();
            }
        }

        /// <summary>
        /// Applies the same conditions as GetUsuarioBaseList, narrowed to one id. An empty result
        /// means the id is unknown or belongs to a user outside that group.
        /// </summary>
        public async Task<IEnumerable<Usuario>> GetUsuario(int idUsuario)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string sql = string.Format(@"
                    SELECT 
                         u.Id as IdUsuario
                        ,u.nome as Nome
                        ,u.login as Email
                    FROM users u,
	                     users_filiados uf
                   WHERE u.Id = uf.codUser
                     AND u.login like '%@member-org.example'
                     AND uf.codFiliado = 47
                     AND u.Id = {0}", idUsuario);

                return await connection.QueryAsync<Usuario>(sql);
            }
        }

        /// <summary>
        /// Ids are joined straight into the list, so [3, 8] gives "IN (3,8)". An empty sequence
        /// gives "IN ()", which MySQL rejects, so at least one id is needed. Unlike the other
        /// lookups, this one also returns rg.
        /// </summary>
        public async Task<IEnumerable<Usuario>> GetUsuarioList(IEnumerable<int> idUsuarioList)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string sql = @"
                    SELECT 
                         Id as IdUsuario
                        ,nome as Nome
                        ,login as Email
                        ,rg as RG
                    FROM users
                    WHERE Id IN (" + string.Join(",", idUsuarioList) + ")";

                return await connection.QueryAsync<Usuario>(sql);
            }
        }

        /// <summary>
        /// Upserts in one T-SQL batch. The UPDATE runs first, and the INSERT runs only when the
        /// update touched no row and raised no error. For example, an IdUsuarioConfig of 0 with no
        /// such row falls through to the insert. The INSERT names no columns, so its values must
        /// follow UsuarioConfig's column order: usuario.IdUsuario, the colour, the four flags, then
        /// idOrigem.
        /// </summary>
        public async Task SaveUsuario(IDbTransaction transaction, Usuario usuario, int idOrigem)
        {
            // Placeholders 8 to 11 repeat the four flags for the INSERT. Convert.ToInt32 turns a
            // bool true into 1 and false into 0. The colour always goes in through the @Cor
            // parameter.
            string sql = string.Format(@"
                                UPDATE UsuarioConfig
                                SET Cor = @Cor,
                                    Agendar = {1},
                                    Elaborar = {2},
                                    Aprovar = {3},
                                    Manutencao = {4}
                                WHERE IdUsuarioConfig = {5}
                                IF @@rowcount = 0 AND @@error = 0
                                    INSERT INTO UsuarioConfig
                                    VALUES ({6}, @Cor, {8}, 
                                            {9}, {10}, {11}, {12});"
                , usuario.UsuarioConfig.Cor
                , Convert.ToInt32(usuario.UsuarioConfig.Agendar)
                , Convert.ToInt32(usuario.UsuarioConfig.Elaborar)
                , Convert.ToInt32(usuario.UsuarioConfig.Aprovar)
                , Convert.ToInt32(usuario.UsuarioConfig.Manutencao)
                , usuario.UsuarioConfig.IdUsuarioConfig
                , usuario.IdUsuario
                , usuario.UsuarioConfig.Cor
                , Convert.ToInt32(usuario.UsuarioConfig.Agendar)
                , Convert.ToInt32(usuario.UsuarioConfig.Elaborar)
                , Convert.ToInt32(usuario.UsuarioConfig.Aprovar)
                , Convert.ToInt32(usuario.UsuarioConfig.Manutencao)
                , idOrigem);

            // Runs on the transaction's own connection, so commit or rollback is left to the
            // caller. A null transaction throws before anything is sent.
            await transaction.Connection.ExecuteAsync(sql, new { Cor = usuario.UsuarioConfig.Cor }, transaction);
        }

        /// <summary>
        /// Performs the same upsert without a transaction, on a fresh "SPA" connection, and writes
        /// a fixed 3 in place of idOrigem as the last inserted value.
        /// </summary>
        public async Task SaveUsuario(Usuario usuario)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("SPA"))
            {
                string sql = string.Format(@"
                                UPDATE UsuarioConfig
                                SET Cor = @Cor,
                                    Agendar = {1},
                                    Elaborar = {2},
                                    Aprovar = {3},
                                    Manutencao = {4}
                                WHERE IdUsuarioConfig = {5}
                                IF @@rowcount = 0 AND @@error = 0
                                    INSERT INTO UsuarioConfig
                                    VALUES ({6}, @Cor, {8}, 
                                            {9}, {10}, {11}, 3);"
                    , usuario.UsuarioConfig.Cor
                    , Convert.ToInt32(usuario.UsuarioConfig.Agendar)
                    , Convert.ToInt32(usuario.UsuarioConfig.Elaborar)
                    , Convert.ToInt32(usuario.UsuarioConfig.Aprovar)
                    , Convert.ToInt32(usuario.UsuarioConfig.Manutencao)
                    , usuario.UsuarioConfig.IdUsuarioConfig
                    , usuario.IdUsuario
                    , usuario.UsuarioConfig.Cor
                    , Convert.ToInt32(usuario.UsuarioConfig.Agendar)
                    , Convert.ToInt32(usuario.UsuarioConfig.Elaborar)
                    , Convert.ToInt32(usuario.UsuarioConfig.Aprovar)
                    , Convert.ToInt32(usuario.UsuarioConfig.Manutencao));

                await connection.ExecuteAsync(sql, new { Cor = usuario.UsuarioConfig.Cor });
            }
        }

        /// <summary>
        /// Deletes by IdUsuarioConfig, not by IdUsuario. An unknown id deletes nothing and raises
        /// no error.
        /// </summary>
        public async Task DeleteUsuario(int idUsuarioConfig)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("SPA"))
            {
                string sql = string.Format(@"
                                DELETE FROM UsuarioConfig
                                WHERE IdUsuarioConfig = {0};"
                    , idUsuarioConfig);

                await connection.ExecuteAsync(sql);
            }
        }
    }
}
