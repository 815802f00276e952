/*
 * Keeps the MySQL table relatorio_auditoria, opening a separate Dapper connection on each call.
 * Rows are added or have their arquivo replaced, are read back with a derived year and half-year,
 * are counted per period by codCirculacao, and are deleted one year at a time. Only arquivo is
 * sent as a parameter; the other values are written into the SQL text.
 */
using Entities.Relatorios;
using System;
using System.Collections.Generic;
using System.Data;
using Dapper;
using Repository;

namespace Repository.Relatorios
{
    public class RelatorioAuditoriaRepository
    {
        /// <summary>
        /// semestre is 1 for January through June and 2 otherwise, so a periodo in July gives 2.
        /// Rows are sorted newest year first, and within a year the first half comes before the
        /// second.
        /// </summary>
        public IEnumerable<RelatorioAuditoria> GetAll()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string sql =
                    @"SELECT IdRelatorioAuditoria, 
                                          arquivo, 				 
                                          codCirculacao, 
                                          periodo,
                                          idUser,
                                          dataCadastro, 
                                          Year(periodo) as ano,
                                          CASE WHEN Month(periodo) < 7 THEN 1 ELSE 2 END as semestre
                                     FROM relatorio_auditoria
                                    ORDER BY ano DESC,
                                             semestre ASC;";

                return connection.Query<RelatorioAuditoria>(sql);
            }
        }

        /// <summary>
        /// An IdRelatorioAuditoria of 0 means a new row. Any other value changes only that row's
        /// arquivo and keeps its stored codCirculacao and periodo. Returns true whenever Execute
        /// does not throw, even when the update matched no row.
        /// </summary>
        public bool AddOrUpdate(RelatorioAuditoria model)
        {
            if (model.IdRelatorioAuditoria != 0)
            {
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    string sqlUpdate =
                        String.Format(@"UPDATE relatorio_auditoria
                                           SET arquivo = @Arquivo
                                         WHERE idRelatorioAuditoria = {0}",
                                         model.IdRelatorioAuditoria);

                    connection.Execute(sqlUpdate, new { Arquivo = model.Arquivo });

                    return true;
                }
            }
            else
            {
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    // periodo is written as yyyy-MM-dd text, idUser as the constant 1, and
                    // dataCadastro as the server's now().
                    string sqlInsert =
                        @"INSERT INTO relatorio_auditoria (arquivo,
                                                                    codCirculacao,
                                                                    periodo,
                                                                    idUser,
                                                                    dataCadastro) 
                                   VALUES (@Arquivo,
                                            " + model.CodCirculacao.ToString() + ",\r\n                                           '" + model.Periodo.ToString("yyyy-MM-dd") + "',\r\n                                            " + 1.ToString() + ",\r\n                                            now());";

                    connection.Execute(sqlInsert, new { Arquivo = model.Arquivo });

                    return true;
                }
            }
        }

        public IEnumerable<TabelaRelatorioAuditoria> GetTable()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Each column counts the rows of one period with a given codCirculacao. A period
                // with none of the five codes still appears, with every count at zero.
                string sqlSelect =
                    @"SELECT periodo,
                                          COUNT(CASE WHEN codCirculacao = 4 THEN 1 END) AS 'Jornal',
                                          COUNT(CASE WHEN codCirculacao = 1 THEN 1 END) AS 'Revista',
                                          COUNT(CASE WHEN codCirculacao = 3 THEN 1 END) AS 'ControladaDirigido',
                                          COUNT(CASE WHEN codCirculacao = 6 THEN 1 END) AS 'ControladaVariado',
                                          COUNT(CASE WHEN codCirculacao = 2 THEN 1 END) AS 'MistaDirigido'
                                     FROM relatorio_auditoria
                                    GROUP BY periodo;";

                return connection.Query<TabelaRelatorioAuditoria>(sqlSelect);
            }
        }

        /// <summary>
        /// Deletes every row whose periodo falls in the given year. Returns true even when no row
        /// matched.
        /// </summary>
        public bool Remove(int ano)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string sqlDelete =
                    String.Format(@"DELETE FROM relatorio_auditoria WHERE Year(periodo) = {0};",
                                                ano);

                connection.Execute(sqlDelete);

                return true;
            }
        }
    }
}
