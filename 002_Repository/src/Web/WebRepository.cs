/*
 * Reads and writes the filiado_web table in MySQL, keyed by cod_editor, with a new connection for
 * each call. GetAll lists every row ordered by cod_editor, and WebExists counts the matches for
 * one code. Create, Update and Delete each act on a single code and report success from the
 * affected-row count.
 */
using Dapper;
using Entities._Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Repository.Web
{
    public class WebRepository
    {
        public async Task<IEnumerable<Entities._Shared.Web>> GetAll()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                var sql = @"
                    SELECT  cod_editor, razao_social, ativo
                    FROM filiado_web
					ORDER BY cod_editor";

                // Columns keep their table names, so they map onto the entity properties
                // cod_editor, razao_social and ativo.
                var result = await connection.QueryAsync<Entities._Shared.Web>(sql);

                return result;
            }
        }
		
        public async Task<bool> WebExists(Entities._Shared.Web web)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string sql = "SELECT COUNT(*) FROM filiado_web WHERE cod_editor = @cod_editor;";

                // The COUNT is converted to bool: 0 gives false and any positive count gives true,
                // so several rows with the same cod_editor still read as existing.
                var result = await connection.ExecuteScalarAsync<bool>(sql, new { web.cod_editor });

                return result;
            }
        }
		
		/// <summary>
		/// True when the row was inserted.
		/// </summary>
		public async Task<bool> Create(Entities._Shared.Web web)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                var sql = @"INSERT INTO
                                        filiado_web (cod_editor, razao_social, ativo)
                                    VALUES
                                        (@cod_editor, @razao_social, @ativo)";

                // Create runs no existence check of its own and has no try/catch, so database
                // errors reach the caller, unlike in Update and Delete.
                var result = await connection.ExecuteAsync(sql, new { web.cod_editor, web.razao_social, web.ativo }) > 0;

                return result;
            }
        }

        /// <summary>
        /// Any exception is swallowed and reported as false, as is a cod_editor with no row.
        /// </summary>
        public async Task<bool> Update(Entities._Shared.Web web)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                try
                {
                    string sql = @"UPDATE filiado_web
                           SET razao_social = @razao_social,
                              ativo = @ativo
                         WHERE cod_editor = @cod_editor";

                    // Every row sharing the cod_editor receives the same razao_social and ativo in
                    // one statement.
                    var result = await connection.ExecuteAsync(sql, new { web.razao_social, web.ativo, web.cod_editor }) > 0;

                    return result;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// A cod_editor with no matching row gives false; exceptions are swallowed and reported as
        /// false too.
        /// </summary>
        public async Task<bool> Delete(int codigo)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                try
                {
                    string sql = @"DELETE FROM filiado_web WHERE cod_editor = @codigo";

                    // codigo is bound to @codigo and compared with cod_editor, so every row with
                    // that code is removed in one statement.
                    var result = await connection.ExecuteAsync(sql, new { codigo }) > 0;

                    return result;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
        }
    }
}
