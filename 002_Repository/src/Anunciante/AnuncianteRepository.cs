/*
 * CRUD operations for advertiser rows, written as parameterized SQL run through Dapper. Reads map
 * the Anunciante column onto the entity's Nome property, and writes take their values from that
 * same property. Apart from GetAll, every method catches any exception and returns a sentinel
 * value instead: null, -1 or false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Dapper;
using Entities.Anunciante;

namespace Repository.Anunciante
{
    /// <summary>
    /// Advertiser rows live in the "CYSATIX" database; each method opens and disposes its own
    /// connection, so calls share no transaction.
    /// </summary>
    public class AnuncianteRepository
    {     
        #region GET  
        public async Task<IEnumerable<Entities.Anunciante.Anunciante>> GetAll() 
        {
            using (var connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                // The column is aliased to nome so that Dapper can map it onto the entity's Nome
                // property, and the rows come back sorted by name. This method has no try/catch,
                // so a database error reaches the caller.
                var sql = @"
                    SELECT  idAnunciante,
		                    Anunciante AS nome
                    FROM anunciante
                    ORDER BY Anunciante";
                return await connection.QueryAsync<Entities.Anunciante.Anunciante>(sql);
            }
        }
        public async Task<Entities.Anunciante.Anunciante> Get(int idAnunciante)
        {
            using (var connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                try
                {
                    var sql = @"
                    SELECT  idAnunciante,
		                    Anunciante AS nome
                    FROM anunciante
                    WHERE IdAnunciante = @idAnunciante";
                    // FirstOrDefault gives null when no row has that id, and the catch also
                    // returns null, so a caller cannot tell a missing row from a failed query.
                    return (await connection.QueryAsync<Entities.Anunciante.Anunciante>(sql, new { idAnunciante })).FirstOrDefault();
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        #endregion

        #region CREATE
        /// <summary>
        /// Result codes: the id of a row whose name equals anunciante.Nome, 0 when none matches
        /// (Dapper converts a null scalar to default(int)), or -1 on any error.
        /// </summary>
        public async Task<int> AnuncianteExists(Entities.Anunciante.Anunciante anunciante)
        {
            using (var connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                try
                {
                    // TOP(1) with no ORDER BY means that if several rows share the name, any one
                    // of their ids may come back.
                    string sql = @"SELECT TOP(1) idAnunciante FROM anunciante WHERE anunciante = @nome;";
                    return await connection.ExecuteScalarAsync<int>(sql, new { nome = anunciante.Nome });
                }
                catch (Exception)
                {
                    return -1;
                }
            }
        }
        public async Task<bool> Create(Entities.Anunciante.Anunciante anunciante)
        {
            using (var connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                try
                {
                    // Only the name is written, and no duplicate check happens here; duplicates
                    // are checked only by calling AnuncianteExists first, as a separate query on
                    // its own connection.
                    string sql = @"INSERT INTO anunciante (anunciante)
                                VALUES(@nome);";
                    await connection.ExecuteAsync(sql, new { nome = anunciante.Nome });
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        #endregion

        #region DELETE
        public async Task<bool> Delete(int idAnunciante)
        {
            using (var connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                try
                {
                    var sql = @"DELETE FROM anunciante WHERE idAnunciante = @idAnunciante";
                    // The affected-row count is ignored, so the method returns true even when no
                    // row has this id.
                    await connection.ExecuteAsync(sql, new { idAnunciante });
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        #endregion
    
        #region UPDATE
        public async Task<bool> Update(Entities.Anunciante.Anunciante anunciante)
        {
            using (var connection = BaseRepository.ConnectionSQL("CYSATIX"))
            {
                try
                {
                    var sql = @"UPDATE Anunciante
                           SET Anunciante = @nome
                         WHERE idAnunciante = @idAnunciante";
                    // Rows are matched on IdAnunciante; as with Delete, the method returns true
                    // even if no row matched.
                    await connection.ExecuteAsync(sql, new { nome = anunciante.Nome, idAnunciante = anunciante.IdAnunciante });
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
        #endregion

    }
}
