/*
 * Reads, updates, inserts and deletes rows of the intranet_comunicados table with Dapper over a
 * MySQL connection from BaseRepository.ConnectionMySQL. Each call opens and disposes its own
 * connection, so no state carries between calls. Save picks between update and insert from the
 * object's Id.
 */
using Dapper;
using Entities;
using MySqlX.XDevAPI.Relational;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Repository
{
    public class IntranetComunicadosRepository
    {
        /// <summary>
        /// Returns all rows ordered by the comunicado column, descending. An empty table yields an
        /// empty sequence. The aliases make Dapper fill properties of the same name.
        /// </summary>
        public async Task<IEnumerable<Comunicados>> GetComunicados()
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                string query = $@"SELECT id Id,
	                                       comunicado Comunicado,
	                                       titulo Titulo,
	                                       nome_arquivo NomeArquivo,
                                           link_arquivo LinkArquivo
                                      FROM intranet_comunicados
                                     ORDER BY comunicado DESC;";

                return await connection.QueryAsync<Comunicados>(query);
            }
        }

        /// <summary>
        /// Non-zero Id updates that row; Id 0 inserts and assigns the new key to the passed object,
        /// which is returned in both cases.
        /// </summary>
        public async Task<Comunicados> SaveComunicados(Comunicados comunicados)
        {
            if (comunicados.Id != 0)
            {
                using (var connection = BaseRepository.ConnectionMySQL())
                {
                    string query = $@"UPDATE intranet_comunicados
                                           SET comunicado = @Comunicado,
	                                           titulo = @Titulo,
	                                           nome_arquivo = @NomeArquivo,
	                                           link_arquivo = @LinkArquivo
                                         WHERE id = @Id;";

                    // The affected-row count is ignored, so an unknown Id leaves the table
                    // unchanged without any signal to the caller.
                    await connection.ExecuteAsync(query, comunicados);
                    return comunicados;
                }
            }
            else
            {
                using (var connection = BaseRepository.ConnectionMySQL())
                {
                    // LAST_INSERT_ID is kept per MySQL session. Sending the SELECT in the same
                    // batch as the INSERT returns this insert's key. With no returned row,
                    // FirstOrDefault gives 0.
                    string query = $@"INSERT INTO intranet_comunicados
                                               (comunicado,
											titulo,
											nome_arquivo,
                                                link_arquivo)
                                        VALUES (@Comunicado,
                                                @Titulo,
                                                @NomeArquivo,
                                                @LinkArquivo);
                                        SELECT LAST_INSERT_ID();";

                    var id = await connection.QueryAsync<ulong>(query, comunicados);
                    comunicados.Id = id.FirstOrDefault();
                    return comunicados;
                }
            }
        }

        public async Task DeleteComunicados(int comunicadosId)
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                // The id goes into the SQL text directly. Deleting an id that is not present
                // removes no rows and does not throw here.
                string query = $@"DELETE FROM intranet_comunicados
	                                 WHERE id = {comunicadosId};";

                await connection.ExecuteAsync(query);
            }
        }
    }
}
