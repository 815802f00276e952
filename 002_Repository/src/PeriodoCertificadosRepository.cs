/*
 * Reads the active certificate periods and writes new month and year values for a batch of them.
 * Post updates the items concurrently, each on its own connection, and turns the outcome into a
 * status string rather than an exception. PreparaStringParaInsert builds quoted SQL string
 * literals.
 */
using Dapper;
using Entities.Intranet.PeriodoCertificados;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Transactions;

namespace Repository
{
    public class PeriodoCertificadosRepository
    {
        /// <summary>
        /// Status text that Post returns in place of "OK" when any update throws.
        /// </summary>
        readonly string msgErroPadrao = "Ocorreu um erro ao atualizar no banco cysatix";

        /// <summary>
        /// Turns text into a SQL string literal. Null or empty input becomes the bare keyword NULL.
        /// Otherwise each single quote is doubled and the result is wrapped in quotes, so d'agua
        /// becomes 'd''agua'.
        /// </summary>
        private string PreparaStringParaInsert(string input)
        {
            if (input == null || input == "")
            {
                return $"NULL";
            }

            StringBuilder sb = new StringBuilder();

            foreach (var c in input)
            {
                switch (c)
                {
                    case '\'':
                        sb.Append("''");
                        break;
                    default:
                        sb.Append(c);
                        break;
                }

            }

            return $"'{sb}'";
        }

        /// <summary>
        /// Only rows with ativo = 'A' are returned, sorted by descricao. The columns are not
        /// aliased, and Dapper matches column names to properties without regard to case.
        /// </summary>
        public async Task<IEnumerable<PeriodoCertificados>> Get()
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                string query = $@"SELECT Id, descricao, mes, ano
                                    FROM periodo_certificados
                                    WHERE ativo = 'A'
                                    ORDER BY descricao;";

                return await connection.QueryAsync<PeriodoCertificados>(query);
            }
        }

        /// <summary>
        /// Parallel.ForEach blocks until every item is processed, so the returned task is already
        /// complete. A failing item does not stop the others. The string is "OK" unless at least
        /// one update threw, in which case it is msgErroPadrao.
        /// </summary>
        public Task<string> Post(IEnumerable<PeriodoCertificados> periodoCertificados)
        {
            var result = "OK";
            Parallel.ForEach(periodoCertificados, item =>
            {
                using (var connection = BaseRepository.ConnectionMySQL())
                {
                    try
                    {
                        // @mes, @ano and @id are bound by name from the item's properties.
                        string query = $@"UPDATE periodo_certificados SET mes = @mes, ano = @ano WHERE Id = @id;";

                        connection.Execute(query, item);

                    }
                    catch (Exception ex)
                    {
                        // The exception is caught and only replaced by the status message, so
                        // which item failed, and why, is not passed back to the caller.
                        result = msgErroPadrao;
                    }
                }
            });


            return Task.FromResult(result);
        }

    }
}
