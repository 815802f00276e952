/*
 * Reads, updates, inserts and deletes rows of the intranet_atas_das_assembleias table with Dapper
 * over a MySQL connection from BaseRepository.ConnectionMySQL. Each method opens its own
 * connection in a using block and disposes it before returning, so calls share no state and need
 * no order. Column aliases in the SQL match the entity's property names so Dapper can map rows by
 * name.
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
    public class IntranetAtasDasAssembleiasRepository
    {
        /// <summary>
        /// Returns every row, highest ordem first: rows with ordem 1, 3, 2 come back as 3, 2, 1. An
        /// empty table gives an empty sequence.
        /// </summary>
        public async Task<IEnumerable<AtasDasAssembleias>> GetAtasDasAssembleias()
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                string query = $@"SELECT id Id,
	                                       data Data,
	                                       assunto Assunto,
	                                       nome_arquivo NomeArquivo,
                                           link_arquivo LinkArquivo,
                                           ordem Ordem
                                      FROM intranet_atas_das_assembleias
                                     ORDER BY ordem DESC;";

                return await connection.QueryAsync<AtasDasAssembleias>(query);
            }
        }

        /// <summary>
        /// Id is the switch: a non-zero Id updates that row, and Id 0 inserts a new row and writes
        /// the generated key back. Either way the same object is returned.
        /// </summary>
        public async Task<AtasDasAssembleias> SaveAtasDasAssembleias(AtasDasAssembleias atas)
        {
            if (atas.Id != 0)
            {
                using (var connection = BaseRepository.ConnectionMySQL())
                {
                    string query = $@"UPDATE intranet_atas_das_assembleias
                                           SET data = @Data,
	                                           assunto = @Assunto,
	                                           nome_arquivo = @NomeArquivo,
	                                           link_arquivo = @LinkArquivo,
                                               ordem = @Ordem
                                         WHERE id = @Id;";

                    // The affected-row count is discarded, so an Id that matches no row changes
                    // nothing and the object still comes back as if saved.
                    await connection.ExecuteAsync(query, atas);
                    return atas;
                }
            }
            else
            {
                using (var connection = BaseRepository.ConnectionMySQL())
                {
                    // The INSERT and SELECT LAST_INSERT_ID() go in one command on one connection.
                    // MySQL keeps LAST_INSERT_ID per session, so the SELECT reads the key this
                    // insert generated.
                    string query = $@"INSERT INTO intranet_atas_das_assembleias
                                               (data,
											assunto,
											nome_arquivo,
                                                link_arquivo,
                                                ordem)
                                        VALUES (@Data,
                                                @Assunto,
                                                @NomeArquivo,
                                                @LinkArquivo,
                                                @Ordem);
                                        SELECT LAST_INSERT_ID();";

                    // FirstOrDefault yields 0 if the batch returns no row.
                    var id = await connection.QueryAsync<ulong>(query, atas);
                    atas.Id = id.FirstOrDefault();
                    return atas;
                }
            }
        }

        public async Task DeleteAtasDasAssembleias(int atasId)
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                string query = $@"DELETE FROM intranet_atas_das_assembleias
	                                 WHERE id = {atasId};";

                // The id is written into the SQL text, not bound as a parameter. An id with no
                // matching row deletes nothing and raises no error here.
                await connection.ExecuteAsync(query);
            }
        }
    }
}
