/*
 * Reads and updates two document tables with Dapper over a MySQL connection from
 * BaseRepository.ConnectionMySQL. The statute table is treated as holding one record. The
 * technical-norms table is a list that is read in full. Neither save method inserts: both only
 * update an existing row by Id. Each call uses its own connection and disposes it.
 */
using Dapper;
using Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Repository
{
    public class IntranetDocumentosRepository
    {
        /// <summary>
        /// Fetches every row with no ORDER BY and keeps the first. Which row that is, if several
        /// exist, is left to the database. It returns the default value when the table is empty.
        /// </summary>
        public async Task<DocumentoEstatutoSocial> GetDocumentoEstatutoSocial()
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                string query = $@"SELECT id Id,
	                                       descricao Descricao,
	                                       nome_arquivo NomeArquivo,
                                           link_arquivo LinkArquivo
                                      FROM intranet_documentos_estatuto_social;";

                var response = await connection.QueryAsync<DocumentoEstatutoSocial>(query);

                return response.FirstOrDefault();
            }
        }

        /// <summary>
        /// Updates only; there is no insert path. An object whose Id matches no row, including Id 0
        /// if no row has it, leaves the table unchanged, and the object is still returned.
        /// </summary>
        public async Task<DocumentoEstatutoSocial> SaveDocumentoEstatutoSocial(DocumentoEstatutoSocial documento)
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                string query = $@"UPDATE intranet_documentos_estatuto_social
                                           SET descricao = @Descricao,
	                                           nome_arquivo = @NomeArquivo,
	                                           link_arquivo = @LinkArquivo
                                         WHERE id = @Id;";

                await connection.ExecuteAsync(query, documento);
                return documento;
            }
        }

        /// <summary>
        /// Returns all norms sorted by descricao. An empty table gives an empty sequence.
        /// </summary>
        public async Task<IEnumerable<DocumentoNormasTecnicas>> GetDocumentosNormasTecnicas()
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                string query = $@"SELECT id Id,
	                                       descricao Descricao,
	                                       nome_arquivo NomeArquivo,
                                           link_arquivo LinkArquivo
                                      FROM intranet_documentos_normas_tecnicas
                                     ORDER BY descricao;";

                return await connection.QueryAsync<DocumentoNormasTecnicas>(query);
            }
        }

        /// <summary>
        /// Writes only nome_arquivo and link_arquivo. A changed Descricao on the object is not
        /// saved. Like the statute save, it never inserts a row.
        /// </summary>
        public async Task<DocumentoNormasTecnicas> SaveDocumentoNormasTecnicas(DocumentoNormasTecnicas documento)
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                string query = $@"UPDATE intranet_documentos_normas_tecnicas
                                           SET nome_arquivo = @NomeArquivo,
	                                           link_arquivo = @LinkArquivo
                                         WHERE id = @Id;";

                await connection.ExecuteAsync(query, documento);
                return documento;
            }
        }
    }
}
