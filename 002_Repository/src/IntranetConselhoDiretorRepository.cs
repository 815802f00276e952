/*
 * Manages the executive-board data across three tables: a presidency table, where each row holds a
 * president and two vice-presidents for one vigencia, and two member lists, one for agencies or
 * advertisers and one for vehicles. Every method opens its own MySQL connection through
 * BaseRepository.ConnectionMySQL and disposes it, so no state is shared between calls. Save
 * methods treat Id 0 as "insert" and any other Id as "update by Id". Inserts put the generated key
 * back into the passed object. The presidency table is read two ways: once as the single current
 * board, and once as a history list of presidents.
 */
using Dapper;
using Entities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Repository
{
    public class IntranetConselhoDiretorRepository
    {
        /// <summary>
        /// The current board is the row with the greatest vigencia. Every row is fetched and only
        /// the first one after sorting is kept. With an empty table the result is the type's
        /// default value. If two rows share the top vigencia, the query does not say which one
        /// comes first.
        /// </summary>
        public async Task<ConselhoDiretorPresidencia> GetConselhoDiretorPresidencia()
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                string query = $@"SELECT id Id,
	                                       presidente_nome PresidenteNome,
	                                       presidente_agencia_anunciante PresidenteAgenciaAnunciante,
	                                       presidente_email PresidenteEmail,
	                                       vice1_nome Vice1Nome,
	                                       vice1_agencia_anunciante Vice1AgenciaAnunciante,
	                                       vice1_email Vice1Email,
	                                       vice2_nome Vice2Nome,
	                                       vice2_agencia_anunciante Vice2AgenciaAnunciante,
	                                       vice2_email Vice2Email,
                                           vigencia Vigencia
                                      FROM intranet_conselho_diretor_presidente
                                     ORDER BY vigencia DESC;";

                var response = await connection.QueryAsync<ConselhoDiretorPresidencia>(query);

                return response.FirstOrDefault();
            }
        }

        /// <summary>
        /// Unlike the other Save methods this returns nothing; after an insert the new id is read
        /// back into the passed object on the same connection.
        /// </summary>
        public async Task SaveConselhoDiretorPresidencia(ConselhoDiretorPresidencia conselhoDiretorPresidencia)
        {
            // Id non-zero means update in place. Id 0 takes the insert branch, which sets the Id
            // afterwards.
            if (conselhoDiretorPresidencia.Id != 0)
            {
                using (var connection = BaseRepository.ConnectionMySQL())
                {
                    string query = $@"UPDATE intranet_conselho_diretor_presidente
                                           SET presidente_nome = @PresidenteNome,
	                                           presidente_agencia_anunciante = @PresidenteAgenciaAnunciante,
	                                           presidente_email = @PresidenteEmail,
	                                           vice1_nome = @Vice1Nome,
	                                           vice1_agencia_anunciante = @Vice1AgenciaAnunciante,
	                                           vice1_email = @Vice1Email,
	                                           vice2_nome = @Vice2Nome,
	                                           vice2_agencia_anunciante = @Vice2AgenciaAnunciante,
	                                           vice2_email = @Vice2Email,
                                               vigencia = @Vigencia
                                         WHERE id = @Id;";

                    // The affected-row count is discarded, so an Id with no matching row changes
                    // nothing silently.
                    await connection.ExecuteAsync(query, conselhoDiretorPresidencia);
                }
            }
            else
            {
                using (var connection = BaseRepository.ConnectionMySQL())
                {
                    string query = $@"INSERT INTO intranet_conselho_diretor_presidente
                                               (presidente_nome,
											presidente_agencia_anunciante,
											presidente_email,
											vice1_nome,
											vice1_agencia_anunciante,
											vice1_email,
											vice2_nome,
											vice2_agencia_anunciante,
											vice2_email,
											vigencia)
                                        VALUES (@PresidenteNome,
                                                @PresidenteAgenciaAnunciante,
                                                @PresidenteEmail,
                                                @Vice1Nome,
                                                @Vice1AgenciaAnunciante,
                                                @Vice1Email,
                                                @Vice2Nome,
                                                @Vice2AgenciaAnunciante,
                                                @Vice2Email,
                                                @Vigencia);";

                    // The INSERT and the key lookup are two separate Dapper calls. Dapper opens
                    // and then closes a closed connection around each call, which could put the
                    // two calls in different sessions. Opening the connection explicitly keeps one
                    // session alive for both, so LAST_INSERT_ID returns this insert's key.
                    connection.Open();
                    await connection.ExecuteAsync(query, conselhoDiretorPresidencia);
                    // The key is read as an int here, while the other insert paths read a ulong.
                    conselhoDiretorPresidencia.Id = await connection.ExecuteScalarAsync<int>("SELECT LAST_INSERT_ID();");
                }
            }
        }

        /// <summary>
        /// Returns every agency or advertiser member, sorted alphabetically by nome. An empty table
        /// yields an empty sequence.
        /// </summary>
        public async Task<IEnumerable<ConselhoDiretorAgenciasAnunciantes>> GetConselhoDiretorAgenciasAnunciantes()
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                string query = $@"SELECT id Id,
	                                       nome Nome,
	                                       agencia_anunciante AgenciaAnunciante,
	                                       email Email
                                      FROM intranet_conselho_diretor_agencias_anunciantes
                                     ORDER BY nome;";

                return await connection.QueryAsync<ConselhoDiretorAgenciasAnunciantes>(query);
            }
        }

        /// <summary>
        /// There is no else branch: the update branch returns early, so control reaches the insert
        /// below only when Id is 0.
        /// </summary>
        public async Task<ConselhoDiretorAgenciasAnunciantes> SaveConselhoDiretorAgenciasAnunciantes(ConselhoDiretorAgenciasAnunciantes conselhoDiretorAgenciasAnunciantes)
        {
            if (conselhoDiretorAgenciasAnunciantes.Id != 0)
            {
                using (var connection = BaseRepository.ConnectionMySQL())
                {
                    string query = $@"UPDATE intranet_conselho_diretor_agencias_anunciantes
                                           SET nome = @Nome,
	                                           agencia_anunciante = @AgenciaAnunciante,
	                                           email = @Email
                                         WHERE id = @Id;";

                    await connection.ExecuteAsync(query, conselhoDiretorAgenciasAnunciantes);
                    return conselhoDiretorAgenciasAnunciantes;
                }
            }

            // Only reached for Id 0. The SELECT LAST_INSERT_ID() runs in the same batch, and
            // therefore the same session, as the INSERT, so it reads this row's key. If no row
            // comes back, FirstOrDefault gives 0.
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                string query = $@"INSERT INTO intranet_conselho_diretor_agencias_anunciantes
                                               (nome,
											agencia_anunciante,
											email)
                                        VALUES (@Nome,
                                                @AgenciaAnunciante,
                                                @Email);
                                        SELECT LAST_INSERT_ID();";

                var id = await connection.QueryAsync<ulong>(query, conselhoDiretorAgenciasAnunciantes);
                conselhoDiretorAgenciasAnunciantes.Id = id.FirstOrDefault();
                return conselhoDiretorAgenciasAnunciantes;
            }

        }

        public async Task DeleteConselhoDiretorAgenciasAnunciantes(int conselhoDiretorAgenciasAnunciantesId)
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                string query = $@"DELETE 
                                      FROM intranet_conselho_diretor_agencias_anunciantes
                                     WHERE id = {conselhoDiretorAgenciasAnunciantesId};";

                // The id is placed into the SQL text rather than bound. A missing id deletes
                // nothing.
                await connection.ExecuteAsync(query);
            }
        }

        /// <summary>
        /// Same shape as the agencies list, but reads the veiculos table, sorted by nome.
        /// </summary>
        public async Task<IEnumerable<ConselhoDiretorVeiculos>> GetConselhoDiretorVeiculos()
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                string query = $@"SELECT id Id,
	                                       nome Nome,
	                                       veiculo Veiculo,
	                                       email Email
                                      FROM intranet_conselho_diretor_veiculos
                                     ORDER BY nome;";

                return await connection.QueryAsync<ConselhoDiretorVeiculos>(query);
            }
        }

        /// <summary>
        /// Same upsert rule as the agencies save: non-zero Id updates and returns early, and Id 0
        /// falls through to the insert.
        /// </summary>
        public async Task<ConselhoDiretorVeiculos> SaveConselhoDiretorVeiculos(ConselhoDiretorVeiculos conselhoDiretorVeiculos)
        {
            if (conselhoDiretorVeiculos.Id != 0)
            {
                using (var connection = BaseRepository.ConnectionMySQL())
                {
                    string query = $@"UPDATE intranet_conselho_diretor_veiculos
                                           SET nome = @Nome,
	                                           veiculo = @Veiculo,
	                                           email = @Email
                                         WHERE id = @Id;";

                    await connection.ExecuteAsync(query, conselhoDiretorVeiculos);
                    return conselhoDiretorVeiculos;
                }
            }

            using (var connection = BaseRepository.ConnectionMySQL())
            {
                string query = $@"INSERT INTO intranet_conselho_diretor_veiculos
                                               (nome,
											veiculo,
											email)
                                        VALUES (@Nome,
                                                @Veiculo,
                                                @Email);
                                        SELECT LAST_INSERT_ID();";

                // The key comes from the LAST_INSERT_ID() in the same batch. It is 0 if the batch
                // returns no row.
                var id = await connection.QueryAsync<ulong>(query, conselhoDiretorVeiculos);
                conselhoDiretorVeiculos.Id = id.FirstOrDefault();
                return conselhoDiretorVeiculos;
            }

        }

        public async Task DeleteConselhoDiretorVeiculos(int conselhoDiretorVeiculosId)
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                string query = $@"DELETE 
                                      FROM intranet_conselho_diretor_veiculos
                                     WHERE id = {conselhoDiretorVeiculosId};";

                // Removes the matching row, or none if the id is absent. No error is raised for an
                // absent id.
                await connection.ExecuteAsync(query);
            }
        }


        /// <summary>
        /// Reads the same table as GetConselhoDiretorPresidencia, but returns every row, newest
        /// vigencia first. Only the id, president and vigencia columns are selected, so the
        /// vice-president properties keep their default values in the result.
        /// </summary>
        public async Task<IEnumerable<ConselhoDiretorPresidencia>> GetRelacaoDePresidentes()
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                string query = $@"SELECT id Id,
	                                       presidente_nome PresidenteNome,
	                                       presidente_agencia_anunciante PresidenteAgenciaAnunciante,
                                           vigencia Vigencia
                                      FROM intranet_conselho_diretor_presidente
                                     ORDER BY vigencia DESC;";

                return await connection.QueryAsync<ConselhoDiretorPresidencia>(query);
            }
        }

    }
}
