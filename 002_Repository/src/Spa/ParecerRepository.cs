/*
 * Reads and writes audit opinions (Parecer rows) and their child rows: agenda entries, report
 * texts, publications with their modalities, and e-mails. Opinion data lives in the database
 * opened by BaseRepository.ConnectionSQL("SPA"), which is written in T-SQL. Publication,
 * affiliate, circulation and user names come from BaseRepository.ConnectionMySQL(). Most methods
 * open their own connection in a using block, build the SQL text with the values written into it,
 * and make one or more Dapper calls. The multi-mapping queries split each joined row into a
 * Parecer plus its TipoAuditoria, StatusParecer and Periodo. The methods named InsertOld… run on a
 * caller's open IDbTransaction, so the caller controls commit and call order; for example, a
 * ParecerPublicacao row must be inserted before the PublicacaoModalidade rows that look it up.
 */
using Dapper;
using Entities.Spa;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Repository.Spa
{
    using Filiado = Entities.Spa.Filiado;
    /// <summary>
    /// The class has no fields, so instances carry no state between calls. Any instance can serve
    /// any call, and each method gets everything it needs from its arguments.
    /// </summary>
    public class ParecerRepository
    {
        //BUSCA
        //Parecer
        public async Task<IEnumerable<Parecer>> GetParecerList()
        {
            // The await sits inside the using block, so the connection is disposed only after the
            // query finishes. Dapper's QueryAsync buffers by default, so the returned sequence is
            // fully read before disposal.
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                // Column order matters to the split below: each object starts at the first column
                // named in splitOn. Because of this, the three Descricao columns go to
                // TipoAuditoria, StatusParecer and Periodo and do not overwrite each other.
                var sql = @"
                    SELECT 
                         p.IdParecer
                        ,p.Inicio
                        ,p.Fim
                        ,p.Criacao
                        ,p.CriadoPor
                        ,p.Atualizacao
                        ,p.AtualizadoPor
                        ,p.IdGerente
                        ,p.IdCirculacao
                        ,p.Ano
                        ,p.IdFiliado
                        ,p.PrincipalExecutivo
                        ,p.Funcao
                        ,p.ResponsavelCirculacao
                        ,p.Email
                        ,p.Observacao
                        ,p.IdResultado
                        ,p.IdResponsavel
                        ,ta.IdTipoAuditoria
                        ,ta.Descricao
                        ,sp.IdStatusParecer
                        ,sp.Descricao
                        ,pe.IdPeriodo
                        ,pe.Descricao
                        ,pe.MesInicio
                        ,pe.MesFim
                    FROM Parecer p
                    INNER JOIN TipoAuditoria ta ON p.IdTipoAuditoria = ta.IdTipoAuditoria
                    INNER JOIN StatusParecer sp ON p.IdStatusParecer = sp.IdStatusParecer
                    INNER JOIN Periodo pe ON p.IdPeriodo = pe.IdPeriodo
                    ORDER BY p.IdCirculacao, p.IdFiliado, p.IdPeriodo, p.IdStatusParecer";

                // Dapper cuts every row at IdTipoAuditoria, IdStatusParecer and IdPeriodo,
                // producing four objects per row, and the lambda hangs the last three on the
                // Parecer. The joins are INNER, so an opinion missing any of its three lookup rows
                // is left out of the result.
                return await connection.QueryAsync<Parecer, TipoAuditoria, StatusParecer, Periodo, Parecer>(
                    sql, (pa, tipoAuditoria, statusParecer, periodo) =>
                    {
                        // Each row produces a new Parecer instance. No identity map merges rows,
                        // so a duplicated row would appear twice.
                        pa.TipoAuditoria = tipoAuditoria;
                        pa.StatusParecer = statusParecer;
                        pa.Periodo = periodo;
                        return pa;
                    }, splitOn: "IdTipoAuditoria, IdStatusParecer, IdPeriodo");
            }
        }

        //GetParecerListByFilter
        public async Task<IEnumerable<Parecer>> GetParecerListByFilter(ParecerFilter filter)
        {
            // Collects independent SQL conditions that are later joined with AND. An empty list
            // means no WHERE clause.
            var filters = new List<string>();

            // The null check only guards the building of these conditions. The agenda join further
            // down reads filter.Usuario whatever the result here.
            if (filter != null)
            {
                // A null or empty list adds no condition, so that column is not restricted. With
                // circulations whose ids are 3 and 5, the fragment becomes "p.IdCirculacao IN
                // (3,5)".
                if (filter.Circulacoes != null && filter.Circulacoes.Any())
                {
                    // Only the ids are used. The other properties of each Circulacao in the filter
                    // are ignored.
                    var idsCirculacao = filter.Circulacoes.Select(x => x.IdCirculacao);
                    filters.Add($"p.IdCirculacao IN ({string.Join(",", idsCirculacao)})");
                }
                // Same pattern for periods. For example, periods 1 and 2 give "p.IdPeriodo IN
                // (1,2)".
                if (filter.Periodos != null && filter.Periodos.Any())
                    filters.Add($"p.IdPeriodo IN ({string.Join(",", filter.Periodos.Select(x => x.IdPeriodo))})");
                // Status ids are matched against the joined StatusParecer alias, sp, not the
                // Parecer column. Both hold the same value because of the join condition.
                if (filter.Status != null && filter.Status.Any())
                    filters.Add($"sp.IdStatusParecer IN ({string.Join(",", filter.Status.Select(x => x.IdStatusParecer))})");
            }

            // The filter conditions are built before the connection opens, so no connection is
            // held while they are assembled.
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                // Same column list and joins as GetParecerList. The WHERE, GROUP BY and ORDER BY
                // clauses are added by the steps below.
                var sql = $@"SELECT
                                      p.IdParecer,
                                      p.Inicio,
                                      p.Fim,
                                      p.Criacao,
                                      p.CriadoPor,
                                      p.Atualizacao,
                                      p.AtualizadoPor,
                                      p.IdGerente,
                                      p.IdCirculacao,
                                      p.Ano,
                                      p.IdFiliado,
                                      p.PrincipalExecutivo,
                                      p.Funcao,
                                      p.ResponsavelCirculacao,
                                      p.Email,
                                      p.Observacao,
                                      p.IdResultado,
                                      p.IdResponsavel,
                                      ta.IdTipoAuditoria,
                                      ta.Descricao,
                                      sp.IdStatusParecer,
                                      sp.Descricao,
                                      pe.IdPeriodo,
                                      pe.Descricao,
                                      pe.MesInicio,
                                      pe.MesFim
                                    FROM Parecer p
                                    INNER JOIN TipoAuditoria ta
                                      ON p.IdTipoAuditoria = ta.IdTipoAuditoria
                                    INNER JOIN StatusParecer sp
                                      ON p.IdStatusParecer = sp.IdStatusParecer
                                    INNER JOIN Periodo pe
                                      ON p.IdPeriodo = pe.IdPeriodo";

                // Precondition: filter.Usuario and its UsuarioConfig must be set. When Aprovar is
                // false, the INNER JOIN keeps only opinions that have an AgendaAuditor row for
                // this user. When Aprovar is true, every opinion is eligible.
                if (!filter.Usuario.UsuarioConfig.Aprovar)
                    sql += $@"
                                    INNER JOIN AgendaAuditor aa
                                    ON (p.IdParecer = aa.IdParecer
                                    AND aa.IdUsuario = {filter.Usuario.IdUsuario})";

                // The WHERE clause is added only when at least one condition exists. For example,
                // a period filter plus a status filter give "WHERE p.IdPeriodo IN (1) AND
                // sp.IdStatusParecer IN (2,4)".
                if (filters.Any())
                    sql += $@"
                                   WHERE {string.Join(" AND ", filters)}";

                // A user with several agenda entries on one opinion makes the join repeat that
                // opinion's row. Grouping by every selected column collapses those repeats to one
                // row per opinion.
                sql += @" 
                               GROUP BY p.IdParecer,
                                        p.Inicio,
                                        p.Fim,
                                        p.Criacao,
                                        p.CriadoPor,
                                        p.Atualizacao,
                                        p.AtualizadoPor,
                                        p.IdGerente,
                                        p.IdCirculacao,
                                        p.Ano,
                                        p.IdFiliado,
                                        p.PrincipalExecutivo,
                                        p.Funcao,
                                        p.ResponsavelCirculacao,
                                        p.Email,
                                        p.Observacao,
                                        p.IdResultado,
                                        p.IdResponsavel,
                                        ta.IdTipoAuditoria,
                                        ta.Descricao,
                                        sp.IdStatusParecer,
                                        sp.Descricao,
                                        pe.IdPeriodo,
                                        pe.Descricao,
                                        pe.MesInicio,
                                        pe.MesFim
                               ORDER BY p.IdCirculacao, p.IdFiliado, pe.IdPeriodo, sp.IdStatusParecer";
                // The mapping and split are identical to GetParecerList, so both methods return
                // objects of the same shape.
                return await connection.QueryAsync<Parecer, TipoAuditoria, StatusParecer, Periodo, Parecer>(
                    sql, (pa, tipoAuditoria, statusParecer, periodo) =>
                    {
                        pa.TipoAuditoria = tipoAuditoria;
                        pa.StatusParecer = statusParecer;
                        pa.Periodo = periodo;
                        return pa;
                    }, splitOn: "IdTipoAuditoria, IdStatusParecer, IdPeriodo");
            }
        }

        //GetParecerRelatorio
        public async Task<IEnumerable<ParecerRelatorio>> GetParecerRelatorio(int idParecer)
        {
            // Returns the stored report sections of one opinion, each with its item description.
            // The sections are ordered by Ordem from highest to lowest.
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                // The LEFT JOIN keeps a section even when its RelatorioItem is missing. In that
                // case Descricao comes back null.
                var sql = $@"
                                SELECT
                                    pr.IdParecerRelatorio
                                    ,pr.IdParecer
                                    ,pr.IdRelatorioItem
									,ri.Descricao
                                    ,pr.Texto
                                    ,pr.Ordem
                                FROM ParecerRelatorio pr
								LEFT JOIN RelatorioItem  ri ON ri.IdRelatorioItem = pr.IdRelatorioItem
                                WHERE IdParecer = {idParecer} 
                                ORDER BY Ordem DESC";

                // Dapper maps by column name, so ri.Descricao fills ParecerRelatorio.Descricao.
                return await connection.QueryAsync<ParecerRelatorio>(sql);
            }
        }

        //GetParecerById
        public async Task<Parecer> GetParecerById(int id)
        {
            // Returns one opinion with its three lookups. It returns null when the id does not
            // exist or when one of the INNER JOINs finds no match.
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                var sql = $@"
                    SELECT
                         p.IdParecer
                        ,p.Inicio
                        ,p.Fim
                        ,p.Criacao
                        ,p.CriadoPor
                        ,p.Atualizacao
                        ,p.AtualizadoPor
                        ,p.IdGerente
                        ,p.IdCirculacao
                        ,p.Ano
                        ,p.IdFiliado
                        ,p.PrincipalExecutivo
                        ,p.Funcao
                        ,p.ResponsavelCirculacao
                        ,p.Email
                        ,p.Observacao
                        ,p.IdResultado
                        ,p.IdResponsavel
                        ,ta.IdTipoAuditoria
                        ,ta.Descricao
                        ,sp.IdStatusParecer
                        ,sp.Descricao
                        ,pe.IdPeriodo
                        ,pe.Descricao
                        ,pe.MesInicio
                        ,pe.MesFim
                    FROM Parecer p
                    INNER JOIN TipoAuditoria ta ON p.IdTipoAuditoria = ta.IdTipoAuditoria
                    INNER JOIN StatusParecer sp ON p.IdStatusParecer = sp.IdStatusParecer
                    INNER JOIN Periodo pe ON p.IdPeriodo = pe.IdPeriodo
                    WHERE IdParecer = {id} 
                    ORDER BY Inicio DESC";

                // The id is unique, so FirstOrDefault only turns an empty result into null. The
                // ORDER BY has no effect on a single row.
                return
                    (
                        await connection.QueryAsync<Parecer, TipoAuditoria, StatusParecer, Periodo, Parecer>
                        (
                            sql,
                            (parecer, tipoAuditoria, statusParecer, periodo) =>
                            {
                                parecer.TipoAuditoria = tipoAuditoria;
                                parecer.StatusParecer = statusParecer;
                                parecer.Periodo = periodo;
                                return parecer;
                            },
                            splitOn: "IdTipoAuditoria, IdStatusParecer, IdPeriodo"
                        )
                    )
                    .FirstOrDefault();
            }
        }

        //GetInicioParecer
        public async Task<DateTime> GetInicioParecer(int idParecer)
        {
            // Reads only the start value. A missing opinion gives default(DateTime), which is
            // DateTime.MinValue, not an error.
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                var sql = $@"
                    SELECT p.Inicio
                    FROM Parecer p
                    WHERE IdParecer = {idParecer}";

                // FirstOrDefault on a sequence of value types yields the default value rather than
                // null, which is why callers get MinValue for a missing id.
                return (await connection.QueryAsync<DateTime>(sql)).FirstOrDefault();
            }
        }

        //GetParecerEmail
        public async Task<ParecerEmail> GetParecerEmail(int idParecer)
        {
            // Returns the e-mail row for the opinion, or null when there is none. SaveEmail always
            // inserts, so several rows may exist. With no ORDER BY, which of them comes first is
            // not fixed.
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                var sql = $@"
                    SELECT pe.IdEmail,
                           pe.IdParecer,
                           pe.Para,
                           pe.CopiaOculta,
                           pe.Assunto,
                           pe.Viagem,
                           pe.Corpo
                    FROM ParecerEmail pe
                    WHERE IdParecer = {idParecer}";

                return (await connection.QueryAsync<ParecerEmail>(sql)).FirstOrDefault();
            }
        }

        //GetTextosModeloByParecer
        public async Task<IEnumerable<ParecerRelatorio>> GetTextosModeloByParecer(Parecer parecer)
        {
            // Builds template sections for an opinion from RelatorioTexto, matched by the
            // opinion's circulation and result. The opinion id is written in as a constant column,
            // so every returned row already carries it for SaveParecerRelatorio.
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                // The WHERE tests columns of rt, so items with no matching RelatorioTexto row are
                // excluded despite the LEFT JOIN.
                var sql = $@"
                                SELECT 
                                    {parecer.IdParecer} as IdParecer
                                    ,ri.IdRelatorioItem
                                    ,ri.Descricao
                                    ,ri.Ordem
                                    ,rt.Texto
                                FROM RelatorioItem ri
                                    LEFT JOIN RelatorioTexto rt ON ri.IdRelatorioItem = rt.IdRelatorioItem
                                WHERE 
                                    rt.IdCirculacao = {parecer.IdCirculacao} AND rt.IdResultado = {parecer.IdResultado}
                                ORDER BY Ordem";

                // The rows come back ordered by item Ordem, ascending, unlike GetParecerRelatorio,
                // which sorts descending.
                return await connection.QueryAsync<ParecerRelatorio>(sql);
            }
        }

        /// <summary>
        /// Only inserts rows; existing PublicacaoModalidade rows are neither updated nor deleted.
        /// One INSERT per item is appended to a single batch, which is sent in one call.
        /// </summary>
        public async Task UpdatePublicacaoModalidade(List<PublicacaoModalidade> publicacaoModalidades)
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                var builderSQL = "";
                foreach (PublicacaoModalidade publicacaoModalidade in publicacaoModalidades)
                {
                    // The subquery finds IdParecerPublicacao from the pair (IdParecer,
                    // IdPublicacao), so that ParecerPublicacao row must already exist. VALUES has
                    // no column list, so the five values must follow the table's column order.
                    builderSQL = builderSQL + $@"
                        INSERT INTO PublicacaoModalidade VALUES (
                            (SELECT IdParecerPublicacao 
                                FROM ParecerPublicacao 
                                WHERE IdParecer = {publicacaoModalidade.ParecerPublicacao.IdParecer} AND IdPublicacao = {publicacaoModalidade.ParecerPublicacao.IdPublicacao}),
                            {publicacaoModalidade.IdModalidade},
                            {publicacaoModalidade.NumeroIJA},
                            {publicacaoModalidade.NumeroQUAVOMEX},
                            {publicacaoModalidade.NumeroIJAOrigem}
                        );";
                }

                // The whole batch makes one round trip, with no explicit transaction around the
                // separate INSERT statements.
                await connection.ExecuteAsync(builderSQL);
            }
        }

        /// <summary>
        /// Same insert as UpdatePublicacaoModalidade for a single item, but it reads
        /// Modalidade.IdModalidade instead of IdModalidade, so Modalidade must be set.
        /// </summary>
        public async Task InsertOldPublicacaoModalidade(System.Data.IDbTransaction transaction, PublicacaoModalidade publicacaoModalidade)
        {

            var builderSQL = $@"
                        INSERT INTO PublicacaoModalidade VALUES (
                            (SELECT IdParecerPublicacao 
                                FROM ParecerPublicacao 
                                WHERE IdParecer = {publicacaoModalidade.ParecerPublicacao.IdParecer} AND IdPublicacao = {publicacaoModalidade.ParecerPublicacao.IdPublicacao}),
                            {publicacaoModalidade.Modalidade.IdModalidade},
                            {publicacaoModalidade.NumeroIJA},
                            {publicacaoModalidade.NumeroQUAVOMEX},
                            {publicacaoModalidade.NumeroIJAOrigem}
                        );";

            // Passing the transaction lets Dapper attach the command to it. The subquery can then
            // see ParecerPublicacao rows inserted earlier in the same transaction.
            await transaction.Connection.ExecuteAsync(builderSQL, transaction: transaction);
        }
        //Salvar os textos do parecer
        public async Task SaveParecerRelatorio(List<ParecerRelatorio> parecerRelatorio)
        {
            // Performs an update-or-insert per section, keyed by (IdParecer, IdRelatorioItem).
            // Text goes in as a parameter; the numeric values are written into the SQL.
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                var builderSQL = "";
                var parameters = new DynamicParameters();
                // Counts only the sections that are saved, so the parameter names stay contiguous.
                // For texts "a", "" and "b", the SQL uses @Texto0 and @Texto1.
                var index = 0;
                foreach (ParecerRelatorio item in parecerRelatorio)
                {

                    // A null or empty text skips the section entirely. An existing row for it
                    // keeps its old text and Ordem, and is not cleared.
                    if (!String.IsNullOrEmpty(item.Texto))
                    {
                        // The UPDATE runs first. If it matched no row and raised no error, the
                        // INSERT adds the row, whose four positional values must match the table's
                        // column order.
                        builderSQL = builderSQL + $@"
                                UPDATE ParecerRelatorio
                                SET Texto = @Texto{index},
                                    Ordem = {item.Ordem}
                                WHERE IdParecer = {item.IdParecer} AND IdRelatorioItem = {item.IdRelatorioItem}
                                IF @@rowcount = 0 AND @@error = 0
                                    INSERT INTO ParecerRelatorio
                                    VALUES ({item.IdParecer},{item.IdRelatorioItem},@Texto{index},{item.Ordem});";
                        // The name must match the @Texto{index} placeholder written into the SQL
                        // just above, before the index is incremented.
                        parameters.Add($"Texto{index}", item.Texto);
                        index++;
                    }
                }

                // When every text is empty, builderSQL stays empty and nothing but that empty
                // batch is sent.
                await connection.ExecuteAsync(builderSQL, parameters);
            }
        }

        /// <summary>
        /// Moves the status from 1 to 4 only when the current status is 1. Any other status is left
        /// unchanged, and the affected row count is discarded, so the caller cannot tell which case
        /// happened.
        /// </summary>
        public async Task SetInPreparation(int idParecer)
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                var builderSQL = $@"
                    UPDATE Parecer
                    SET IdStatusParecer = 4
                    WHERE IdParecer = {idParecer}
                      AND IdStatusParecer = 1;";
                await connection.ExecuteAsync(builderSQL);
            }
        }

        /// <summary>
        /// Sets status 5 unconditionally, whatever the current status is, unlike SetInPreparation.
        /// </summary>
        public async Task SetWaitingApproval(int idParecer)
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                var builderSQL = $@"
                    UPDATE Parecer
                    SET IdStatusParecer = 5
                    WHERE
                        IdParecer = {idParecer};";
                await connection.ExecuteAsync(builderSQL);
            }
        }

        /// <summary>
        /// Sets status 3 unconditionally. Agenda rows are not touched here;
        /// DesocuparAgendaAuditories removes them separately.
        /// </summary>
        public async Task SetCanceled(int idParecer)
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                var builderSQL = $@"
                    UPDATE Parecer
                    SET IdStatusParecer = 3
                    WHERE
                        IdParecer = {idParecer};";
                await connection.ExecuteAsync(builderSQL);
            }
        }

        /// <summary>
        /// Deletes the opinion's agenda entries that start at or after the cancellation moment.
        /// Earlier entries stay.
        /// </summary>
        public async Task DesocuparAgendaAuditories(CancelarParecerRequestModel cancelarParecer)
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                // The cancellation time is formatted to whole seconds. For example, 10:00:00.500
                // becomes 10:00:00, so an entry starting at 10:00:00.200 is also deleted.
                var sb = $@"
                    DELETE from AgendaAuditor
                    WHERE IdParecer = {cancelarParecer.IdParecer}
                      AND Inicio >= '{cancelarParecer.DataCancelamento.ToString("yyyy-MM-dd HH:mm:ss")}';";

                await connection.ExecuteAsync(sb);
            }
        }


        /// <summary>
        /// Sets status 6 unconditionally.
        /// </summary>
        public async Task SetApproved(int idParecer)
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                var builderSQL = $@"
                    UPDATE Parecer
                    SET IdStatusParecer = 6
                    WHERE
                        IdParecer = {idParecer};";
                await connection.ExecuteAsync(builderSQL);
            }
        }


        /// <summary>
        /// Sets status 7 unconditionally.
        /// </summary>
        public async Task SetRejected(int idParecer)
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                var builderSQL = $@"
                    UPDATE Parecer
                    SET IdStatusParecer = 7
                    WHERE
                        IdParecer = {idParecer};";
                await connection.ExecuteAsync(builderSQL);
            }
        }

        /// <summary>
        /// Inserts one publication row on the caller's transaction. Conforme is written as 1 or 0.
        /// A null CodigoRA is stored as an empty string, while Publicacao is passed exactly as
        /// given.
        /// </summary>
        public async Task InsertOldParecerPublicacao(System.Data.IDbTransaction transaction, ParecerPublicacao parecerPublicacao)
        {
            int conforme = parecerPublicacao.Conforme ? 1 : 0;

            var builderSQL = $@"
                        INSERT INTO ParecerPublicacao VALUES (
                            {parecerPublicacao.IdParecer},
                            {parecerPublicacao.IdPublicacao},
                            @Publicacao,
                            @CodigoRA,
                            {conforme});";

            // The text values go as parameters; the ids and the flag are part of the SQL text.
            await transaction.Connection.ExecuteAsync(builderSQL, new { Publicacao = parecerPublicacao.Publicacao, CodigoRA = parecerPublicacao.CodigoRA ?? "" }, transaction: transaction);
        }

        /// <summary>
        /// Replaces the opinion's publication list and then recomputes its result. The opinion id
        /// is taken from the first item, so all items must share it. An empty sequence makes
        /// First() throw InvalidOperationException before any SQL runs.
        /// </summary>
        public async Task InsertParecerPublicacao(IEnumerable<ParecerPublicacao> parecerPublicacao)
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                // Collects each item's Conforme flag for the result computed after the loop.
                var result = new List<bool>();
                var parameters = new DynamicParameters();
                // PublicacaoModalidade rows point at ParecerPublicacao through
                // IdParecerPublicacao, so they are deleted first. Callers must add the modalities
                // again after this method, because it removes them.
                var builderSQL = $@"DELETE FROM PublicacaoModalidade
                                    WHERE IdParecerPublicacao IN (SELECT IdParecerPublicacao
                                                                    FROM ParecerPublicacao
                                                                   WHERE IdParecer = {parecerPublicacao.First().IdParecer});
                        
                                    DELETE FROM ParecerPublicacao
                                    WHERE IdParecer = {parecerPublicacao.First().IdParecer};";
                var idResultado = 0;
                var index = 0;
                foreach (var item in parecerPublicacao)
                {
                    // Conforme is written into the SQL as 1 or 0.
                    int conforme = item.Conforme ? 1 : 0;
                    result.Add(item.Conforme);

                    // VALUES has no column list, so the five values must follow the
                    // ParecerPublicacao column order.
                    builderSQL = builderSQL + $@"
                        INSERT INTO ParecerPublicacao VALUES (
                            {item.IdParecer},
                            {item.IdPublicacao},
                            @Publicacao{index},
                            @CodigoRA{index},
                            {conforme});";
                    // Each item gets its own numbered parameters, for example @Publicacao0 and
                    // @CodigoRA0, so that all inserts can share one batch.
                    parameters.Add($"Publicacao{index}", item.Publicacao);
                    // A null CodigoRA is stored as an empty string.
                    parameters.Add($"CodigoRA{index}", item.CodigoRA ?? "");
                    index++;

                }
                // The result is Conforme only when every item is Conforme. For example, flags
                // [true, true] give Conforme, while [true, false] and [false, false] give
                // NãoConforme. An empty list never reaches this point.
                if (result.Any(i => i == true))
                    if (result.Any(i => i != true))
                        idResultado = (int)Entities.EnumResultadoParecer.NãoConforme;
                    else
                        idResultado = (int)Entities.EnumResultadoParecer.Conforme;
                else
                    idResultado = (int)Entities.EnumResultadoParecer.NãoConforme;

                // The result update travels in the same batch as the deletes and inserts.
                // FirstOrDefault here sees the same first item as First() above.
                builderSQL = builderSQL + $@"
                    UPDATE Parecer
                    SET IdResultado = {idResultado}
                    WHERE
                        IdParecer = {parecerPublicacao.FirstOrDefault().IdParecer};";
                // Deletes, inserts and the update run in one round trip, with no explicit
                // transaction around them.
                await connection.ExecuteAsync(builderSQL, parameters);
            }
        }

        /// <summary>
        /// Changes only CodigoRA of one publication row, found by its own key. A null value is
        /// stored as an empty string.
        /// </summary>
        public async Task UpdateParecerPublicacaoCodigoRA(ParecerPublicacao parecerPublicacao)
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                var builderSQL = $@"
                                    UPDATE ParecerPublicacao
                                       SET CodigoRA = @CodigoRA
                                     WHERE IdParecerPublicacao = {parecerPublicacao.IdParecerPublicacao};";

                await connection.ExecuteAsync(builderSQL, new { CodigoRA = parecerPublicacao.CodigoRA ?? "" });
            }
        }

        /// <summary>
        /// Creates the opinion and then its agenda, and returns the new IdParecer. Status, creator,
        /// updater and the last column are fixed literals, IdResultado starts as null, and
        /// IdGerente is the IdUsuario of the Gerente row with the latest Inicio.
        /// </summary>
        public async Task<int> InsertParecer(Parecer parecer)
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                // The dates are written without zero padding and without the time. A Month of 3
                // and a Day of 5 give "…/3/5", so any time of day in Inicio or Fim is lost.
                var inicio = $"{parecer.Inicio.Year}/{parecer.Inicio.Month}/{parecer.Inicio.Day}";
                var fim = $"{parecer.Fim.Year}/{parecer.Fim.Month}/{parecer.Fim.Day}";

                // VALUES has no column list, so the order must follow the Parecer columns.
                // SCOPE_IDENTITY in the same batch returns the identity just generated by this
                // INSERT.
                var builderSQL = $@"INSERT INTO Parecer VALUES (
                                    {parecer.TipoAuditoria.IdTipoAuditoria},
                                    '{inicio}',
                                    '{fim}',
                                    1,
                                    GETDATE(),
                                    99,
                                    GETDATE(),
                                    99,
                                    (SELECT TOP 1 IdUsuario FROM Gerente ORDER BY Inicio DESC),
                                    {parecer.Circulacao.IdCirculacao},
                                    {parecer.Periodo.IdPeriodo},
                                    {parecer.Ano},
                                    {parecer.Filiado.IdFiliado},
                                    @PrincipalExecutivo,
                                    @Funcao,
                                    @ResponsavelCirculacao,
                                    @Email,
                                    @Observacao,
                                    null,
                                    {parecer.IdResponsavel},
                                    3);
                                    SELECT CAST(SCOPE_IDENTITY() as int)";

                // Null text fields are stored as empty strings rather than NULL.
                var parameters = new
                {
                    PrincipalExecutivo = parecer.PrincipalExecutivo ?? "",
                    Funcao = parecer.Funcao ?? "",
                    ResponsavelCirculacao = parecer.ResponsavelCirculacao ?? "",
                    Email = parecer.Email ?? "",
                    Observacao = parecer.Observacao ?? ""
                };

                // This call is synchronous. Single requires exactly one row, the new id, and
                // throws otherwise.
                int idParecer = connection.Query<int>(builderSQL, parameters).Single();

                var auditoresString = new List<string>();
                // Each auditor's agenda becomes one VALUES tuple per entry, such as "(12, 7 , '…',
                // '…')". The new idParecer is used, not the entry's own IdParecer, and times keep
                // milliseconds.
                foreach (var auditor in parecer.Auditores)
                    auditoresString.AddRange(auditor.Agenda.Select(x => $"({idParecer}, {x.IdUsuario} , '{x.Inicio.ToString("yyyy-MM-dd HH:mm:ss.fff")}', '{x.Fim.ToString("yyyy-MM-dd HH:mm:ss.fff")}')"));

                // With no agenda entries, no second statement runs. The two inserts are not in a
                // transaction, so if the agenda insert fails, the Parecer row remains.
                if (auditoresString.Any())
                {
                    builderSQL = $@"INSERT INTO AgendaAuditor VALUES " + String.Join(",", auditoresString);

                    await connection.ExecuteAsync(builderSQL);
                }

                return idParecer;
            }
        }

        /// <summary>
        /// Copies an opinion with its original IdParecer. IDENTITY_INSERT is turned on for the
        /// batch, which is why the column list is explicit, and idOrigem is recorded in IdOrigem.
        /// </summary>
        public async Task InsertOldParecer(System.Data.IDbTransaction transaction, Parecer parecer, int idOrigem)
        {
            // IDENTITY_INSERT is per session and applies to one table at a time, so it is switched
            // off again at the end of the same batch.
            var builderSQL = $@"
                                SET IDENTITY_INSERT Parecer ON;

                                INSERT INTO Parecer ([IdParecer],
                                                     [IdTipoAuditoria],
                                                     [Inicio],
                                                     [Fim],
                                                     [IdStatusParecer],
                                                     [Criacao],
                                                     [CriadoPor],
                                                     [Atualizacao],
                                                     [AtualizadoPor],
                                                     [IdGerente],
                                                     [IdCirculacao],
                                                     [IdPeriodo],
                                                     [Ano],
                                                     [IdFiliado],
                                                     [PrincipalExecutivo],
                                                     [Funcao],
                                                     [ResponsavelCirculacao],
                                                     [Email],
                                                     [Observacao],
                                                     [IdResultado],
                                                     [IdResponsavel],
                                                     [IdOrigem]) 
                                            VALUES ({parecer.IdParecer},
                                                    {parecer.IdTipoAuditoria},
                                                    '{parecer.Inicio.ToString("yyyy-MM-dd HH:mm:ss.fff")}',
                                                    '{parecer.Fim.ToString("yyyy-MM-dd HH:mm:ss.fff")}',
                                                    {parecer.IdStatusParecer},
                                                    '{parecer.Criacao.ToString("yyyy-MM-dd HH:mm:ss.fff")}',
                                                    {parecer.CriadoPor},
                                                    '{parecer.Atualizacao.ToString("yyyy-MM-dd HH:mm:ss.fff")}',
                                                    {parecer.AtualizadoPor},
                                                    {parecer.IdGerente},
                                                    {parecer.IdCirculacao},
                                                    {parecer.IdPeriodo},
                                                    {parecer.Ano},
                                                    {parecer.IdFiliado},
                                                    @PrincipalExecutivo,
                                                    @Funcao,
                                                    @ResponsavelCirculacao,
                                                    @Email,
                                                    @Observacao,
                                                    {parecer.IdResultado},
                                                    {parecer.IdResponsavel},
                                                    {idOrigem});

                                SET IDENTITY_INSERT Parecer OFF;";

            // Same empty-string substitution for null text fields as InsertParecer.
            var parameters = new
            {
                PrincipalExecutivo = parecer.PrincipalExecutivo ?? "",
                Funcao = parecer.Funcao ?? "",
                ResponsavelCirculacao = parecer.ResponsavelCirculacao ?? "",
                Email = parecer.Email ?? "",
                Observacao = parecer.Observacao ?? ""
            };

            // Runs on the caller's connection and transaction, so rows inserted later in that
            // transaction can refer to this IdParecer.
            await transaction.Connection.ExecuteAsync(builderSQL, parameters, transaction: transaction);
        }

        /// <summary>
        /// Inserts one agenda entry under the IdParecer it already carries. The values are
        /// positional, with times kept to the millisecond.
        /// </summary>
        public async Task InsertOldAgendaAuditor(System.Data.IDbTransaction transaction, AgendaAuditor agendaAuditor)
        {
            var builderSQL = $@"INSERT INTO AgendaAuditor VALUES ({agendaAuditor.IdParecer}, {agendaAuditor.IdUsuario} , '{agendaAuditor.Inicio.ToString("yyyy-MM-dd HH:mm:ss.fff")}', '{agendaAuditor.Fim.ToString("yyyy-MM-dd HH:mm:ss.fff")}')";

            await transaction.Connection.ExecuteAsync(builderSQL, transaction: transaction);
        }

        /// <summary>
        /// Inserts one report section without the empty-text check of SaveParecerRelatorio, so null
        /// or empty texts are copied as they are.
        /// </summary>
        public async Task InsertOldParecerRelatorio(System.Data.IDbTransaction transaction, ParecerRelatorio parecerRelatorio)
        {
            var builderSQL = $@"INSERT INTO ParecerRelatorio
                                    VALUES ({parecerRelatorio.IdParecer}, {parecerRelatorio.IdRelatorioItem}, @Texto, {parecerRelatorio.Ordem});";

            await transaction.Connection.ExecuteAsync(builderSQL, new { Texto = parecerRelatorio.Texto }, transaction: transaction);
        }

        /// <summary>
        /// Updates the opinion's fields and then replaces its agenda. Dates are cut to the day,
        /// AtualizadoPor is a fixed literal, and IdGerente is looked up again. Status, result and
        /// creation data are left unchanged.
        /// </summary>
        public async Task UpdateParecer(Parecer parecer)
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                var builderSQL = $@"UPDATE Parecer SET
                                    IdTipoAuditoria = {parecer.TipoAuditoria.IdTipoAuditoria},
                                    Inicio = '{parecer.Inicio.ToString("yyyy-MM-dd")}',
                                    Fim = '{parecer.Fim.ToString("yyyy-MM-dd")}',
                                    Atualizacao = GETDATE(),
                                    AtualizadoPor = 99,
                                    IdGerente = (SELECT TOP 1 IdUsuario FROM Gerente ORDER BY Inicio DESC),
                                    IdCirculacao = {parecer.Circulacao.IdCirculacao},
                                    IdPeriodo = {parecer.Periodo.IdPeriodo},
                                    Ano = {parecer.Ano},
                                    IdFiliado = {parecer.Filiado.IdFiliado},
                                    PrincipalExecutivo = @PrincipalExecutivo,
                                    Funcao = @Funcao,
                                    ResponsavelCirculacao = @ResponsavelCirculacao,
                                    Email = @Email,
                                    Observacao = @Observacao,
                                    IdResponsavel = {parecer.IdResponsavel}
                                WHERE IdParecer = {parecer.IdParecer}";

                var parameters = new
                {
                    PrincipalExecutivo = parecer.PrincipalExecutivo ?? "",
                    Funcao = parecer.Funcao ?? "",
                    ResponsavelCirculacao = parecer.ResponsavelCirculacao ?? "",
                    Email = parecer.Email ?? "",
                    Observacao = parecer.Observacao ?? ""
                };

                // This update runs before the transaction below and is committed on its own. A
                // failure in the agenda step does not undo it.
                await connection.ExecuteAsync(builderSQL, parameters);

                // The agenda is replaced, not merged: every entry of the opinion is deleted before
                // the new ones are inserted. The delete and the insert are separate statements
                // run in one transaction.
                if (connection.State != System.Data.ConnectionState.Open)
                    connection.Open();

                // Dapper closes a connection it had to open itself, so the state is checked again
                // before BeginTransaction, which needs an open connection. Disposing the
                // transaction without Commit rolls it back.
                using (var transaction = connection.BeginTransaction())
                {
                    builderSQL = $@"DELETE FROM AgendaAuditor WHERE IdParecer = {parecer.IdParecer}";

                    await connection.ExecuteAsync(builderSQL, transaction: transaction);

                    var auditoresString = new List<string>();
                    // Unlike InsertParecer, each tuple uses the agenda entry's own IdParecer.
                    // Entries must therefore carry this opinion's id, or they are written under
                    // another opinion.
                    foreach (var auditor in parecer.Auditores)
                        auditoresString.AddRange(auditor.Agenda.Select(x => $"({x.IdParecer}, {x.IdUsuario}, '{x.Inicio.ToString("yyyy-MM-dd HH:mm:ss.fff")}', '{x.Fim.ToString("yyyy-MM-dd HH:mm:ss.fff")}')"));

                    // Needs at least one agenda entry. With none, the insert is skipped and the
                    // opinion is left without agenda entries.
                    if (auditoresString.Any())
                    {
                        builderSQL = $@"INSERT INTO AgendaAuditor VALUES " + String.Join(",", auditoresString);

                        await connection.ExecuteAsync(builderSQL, transaction: transaction);
                    }

                    // Commit is reached only when the delete and the insert both succeed, so the
                    // old agenda is never lost without the new one being written.
                    transaction.Commit();
                }
            }
        }

        /// <summary>
        /// Always adds a new ParecerEmail row and never updates an existing one. EnviarEmail must
        /// be set, Viagem is written as 1 or 0, and null texts become empty strings.
        /// </summary>
        public async Task SaveEmail(Parecer parecer)
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                int viagem = parecer.EnviarEmail.Viagem ? 1 : 0;

                var builderSQL = $@"INSERT INTO ParecerEmail VALUES ({parecer.IdParecer}, @Para, @CopiaOculta, @Assunto, {viagem}, @Corpo)";

                var parameters = new
                {
                    Para = parecer.EnviarEmail.Para ?? "",
                    CopiaOculta = parecer.EnviarEmail.CopiaOculta ?? "",
                    Assunto = parecer.EnviarEmail.Assunto ?? "",
                    Corpo = parecer.EnviarEmail.Corpo ?? ""
                };

                await connection.ExecuteAsync(builderSQL, parameters);
            }
        }

        //GetCirculacaoOnlySPA
        public async Task<IEnumerable<Circulacao>> GetCirculacaoOnlySPA(List<int> excludeCirculacao)
        {
            // Reads circulations from the MySQL source, leaving out the given ids.
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                // Expects at least one id. The list is joined into the NOT IN list, so [7, 8]
                // gives "NOT IN(7,8)".
                var sqlExcludeIn = String.Join(",", excludeCirculacao);
                var sql = @"
                    SELECT  
	                    codCirculacao as IdCirculacao, descricaoCirculacao as Descricao
                    FROM circulacao
                    WHERE codCirculacao NOT IN(" + sqlExcludeIn + @") 
                    ORDER BY descricaoCirculacao ASC";


                return await connection.QueryAsync<Circulacao>(sql);
            }
        }

        //HasParecer
        public async Task<bool> HasParecer(int id)
        {
            // Selects a constant 1 for each matching row.
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                var sql = $@"
                    SELECT
                         1
                    FROM Parecer
                    WHERE IdParecer = {id}";

                // Dapper builds one Parecer per returned row even though no column matches a
                // property, so Any() is true exactly when the id exists.
                return
                (
                    await connection.QueryAsync<Parecer>(
                        sql
                        )
                )
                .Any();
            }
        }

        //GetUltimoParecer
        public async Task<Parecer> GetUltimoParecer(int idEditora)
        {
            // Returns the affiliate's opinion with the latest Inicio, or null when there is none
            // or a lookup join fails. IdResponsavel is not selected, so it keeps its default
            // value.
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                // The argument is compared with IdFiliado. When two opinions share the same
                // Inicio, which one TOP 1 returns is not fixed.
                var sql = $@"
                    SELECT TOP 1
                         p.IdParecer
                        ,p.Inicio
                        ,p.Fim
                        ,p.Criacao
                        ,p.CriadoPor
                        ,p.Atualizacao
                        ,p.AtualizadoPor
                        ,p.IdGerente
                        ,p.IdCirculacao
                        ,p.Ano
                        ,p.IdFiliado
                        ,p.PrincipalExecutivo
                        ,p.Funcao
                        ,p.ResponsavelCirculacao
                        ,p.Email
                        ,p.Observacao
                        ,p.IdResultado
                        ,ta.IdTipoAuditoria
                        ,ta.Descricao
                        ,sp.IdStatusParecer
                        ,sp.Descricao
                        ,pe.IdPeriodo
                        ,pe.Descricao
                        ,pe.MesInicio
                        ,pe.MesFim
                    FROM Parecer p
                    INNER JOIN TipoAuditoria ta ON p.IdTipoAuditoria = ta.IdTipoAuditoria
                    INNER JOIN StatusParecer sp ON p.IdStatusParecer = sp.IdStatusParecer
                    INNER JOIN Periodo pe ON p.IdPeriodo = pe.IdPeriodo
                    WHERE IdFiliado = {idEditora} 
                    ORDER BY Inicio DESC";

                return
                    (
                        await connection.QueryAsync<Parecer, TipoAuditoria, StatusParecer, Periodo, Parecer>
                        (
                            sql,
                            (pa, ta, st, pe) =>
                            {
                                pa.TipoAuditoria = ta;
                                pa.StatusParecer = st;
                                pa.Periodo = pe;
                                return pa;
                            },
                            splitOn: "IdTipoAuditoria, IdStatusParecer, IdPeriodo"
                        )
                    )
                    .FirstOrDefault()
                    ;
            }
        }

        //GetAgendaByIdParecer
        public async Task<IEnumerable<AgendaAuditor>> GetAgendaByIdParecer(int IdParecer)
        {
            // Returns every agenda entry of the opinion in no set order, or an empty sequence when
            // there are none.
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                var sql = $@"
                    SELECT
                         IdAgendaAuditor
                        ,IdParecer
                        ,IdUsuario
                        ,Inicio
                        ,Fim
                    FROM AgendaAuditor 
                    WHERE IdParecer = {IdParecer}";

                return await connection.QueryAsync<AgendaAuditor>(sql);
            }
        }

        public async Task<IEnumerable<StatusParecer>> GetStatusList()
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                // No ORDER BY, so the order of statuses is left to the database.
                var sql = @"
                    SELECT 
                        IdStatusParecer, Descricao
                    FROM StatusParecer";
                return await connection.QueryAsync<StatusParecer>(sql);
            }
        }

        public async Task<IEnumerable<Periodo>> GetPeriodoList()
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                // Returns MesInicio and MesFim, which the publication queries use as their month
                // window. No ORDER BY.
                var sql = @"
                    SELECT 
                        IdPeriodo, Descricao, MesInicio, MesFim 
                    FROM Periodo";
                return await connection.QueryAsync<Periodo>(sql);
            }
        }

        public async Task<IEnumerable<TipoAuditoria>> GetTipoAuditoriaList()
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                // Unlike the other two lookups, this one is sorted by description.
                var sql = @"
                    SELECT 
                        IdTipoAuditoria, Descricao 
                    FROM TipoAuditoria 
                    ORDER BY Descricao";
                return await connection.QueryAsync<TipoAuditoria>(sql);
            }
        }

        //GetUsuariosByIdList
        public async Task<IEnumerable<Usuario>> GetUsuariosByIdList(IEnumerable<int> idUsuarioList)
        {
            // Combines two databases. It loads every UsuarioConfig row from SPA, then the
            // requested users from MySQL, and pairs them in memory by IdUsuario.
            IEnumerable<UsuarioConfig> usuarioConfigList = new List<UsuarioConfig>();
            using (var conn1 = BaseRepository.ConnectionSQL("SPA"))
            {
                // Reads the whole UsuarioConfig table, however few ids were requested.
                var sql = @"SELECT
                         u.IdUsuarioConfig
                        ,u.IdUsuario
                        ,u.Cor
                        ,u.Agendar
                        ,u.Elaborar
                        ,u.Aprovar
                        ,u.Manutencao
                    FROM UsuarioConfig u";

                usuarioConfigList = await conn1.QueryAsync<UsuarioConfig>(sql);
            }

            using (var conn2 = BaseRepository.ConnectionMySQL())
            {
                // Expects at least one id, because the ids are joined into the IN list.
                var sql = @"
                    SELECT 
                         Id as IdUsuario
                        ,nome as Nome
                        ,login as Email
                    FROM users
                    WHERE Id IN (" + String.Join(",", idUsuarioList) + ")";

                var usuarioModelList = await conn2.QueryAsync<Usuario>(sql);

                // Each user scans the full config list. A user with no config row gets null, and
                // with duplicates, the first match wins.
                foreach (var usuario in usuarioModelList)
                    usuario.UsuarioConfig = usuarioConfigList.Where(x => x.IdUsuario == usuario.IdUsuario).FirstOrDefault();

                // The same materialized list is returned, so the UsuarioConfig values set in the
                // loop stay on the returned objects.
                return usuarioModelList;
            }
        }

        /// <summary>
        /// Same query as the first step of GetUsuariosByIdList, returned without joining any user
        /// data.
        /// </summary>
        public async Task<IEnumerable<UsuarioConfig>> GetUsuarioConfigList()
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                var sql = @"SELECT
                         u.IdUsuarioConfig
                        ,u.IdUsuario
                        ,u.Cor
                        ,u.Agendar
                        ,u.Elaborar
                        ,u.Aprovar
                        ,u.Manutencao
                    FROM UsuarioConfig u";

                return await connection.QueryAsync<UsuarioConfig>(sql);
            }
        }

        public async Task<IEnumerable<Filiado>> GetFiliadoList()
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                // Active affiliates (status 'A') with each circulation they publish in. DISTINCT
                // collapses repeats, so publications in circulations 2, 2 and 5 give two rows. An
                // affiliate with no publications gets one row with a null IdCirculacao.
                var sql = @"
                    SELECT DISTINCT 
                           f.codFiliado as IdFiliado,
                           f.nomeFiliado as Nome,
                           p.codCirculacao as IdCirculacao
                      FROM filiado_impresso f 
                      LEFT JOIN publicacao p ON f.codFiliado = p.codFiliado 
                     WHERE f.status = 'A'
                     ORDER BY f.nomeFiliado";

                return await connection.QueryAsync<Filiado>(sql);
            }
        }

        public async Task<Filiado> GetFiliadoById(int idFiliado)
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                // No status filter here, so inactive affiliates are found too. The result is null
                // when the id does not exist.
                var sql = $@"
                    SELECT 
                        codFiliado as IdFiliado, nomeFiliado as Nome 
                    FROM filiado_impresso
                    WHERE codFiliado = {idFiliado}";

                return (await connection.QueryAsync<Filiado>(sql)).FirstOrDefault();
            }
        }

        //GetFiliadosByIdList
        public async Task<IEnumerable<Filiado>> GetFiliadosByIdList(IEnumerable<int> idFiliadoList)
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                // Expects at least one id. No ORDER BY, so the result order is not tied to the
                // order of the given ids.
                var sql = @"
                    SELECT 
                        codFiliado as IdFiliado, nomeFiliado as Nome 
                    FROM filiado_impresso
                    WHERE codFiliado IN (" + String.Join(",", idFiliadoList) + ")";

                return await connection.QueryAsync<Filiado>(sql);
            }
        }

        public async Task<IEnumerable<Circulacao>> GetCirculacaoList()
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                // Returns all circulations except ids 7 and 8, sorted by description.
                var sql = @"
                    SELECT  
	                    codCirculacao as IdCirculacao, descricaoCirculacao as Descricao
                    FROM circulacao
                    WHERE codCirculacao NOT IN(7, 8) ORDER BY descricaoCirculacao ASC";


                return await connection.QueryAsync<Circulacao>(sql);
            }
        }

        public async Task<Circulacao> GetCirculacaoById(int IdCirculacao)
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                // Returns null when no circulation has this id.
                var sql = $@"
                    SELECT  
	                    codCirculacao as IdCirculacao, descricaoCirculacao as Descricao
                    FROM circulacao
                    WHERE codCirculacao = {IdCirculacao}";


                return (await connection.QueryAsync<Circulacao>(sql)).FirstOrDefault();
            }
        }

        //GetCirculacoesByIdList
        public async Task<IEnumerable<Circulacao>> GetCirculacoesByIdList(IEnumerable<int> idCirculacaoList)
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                // Expects at least one id, because the ids are joined into the IN list.
                var sql = @"
                    SELECT  
	                    codCirculacao as IdCirculacao, descricaoCirculacao as Descricao
                    FROM circulacao
                    WHERE codCirculacao IN (" + String.Join(",", idCirculacaoList) + ")";

                return await connection.QueryAsync<Circulacao>(sql);
            }
        }

        /// <summary>
        /// Sums each publication's circulation over the opinion's month window and year. Needs
        /// parecer.Periodo set, plus IdFiliado, IdCirculacao and Ano. The WHERE tests cr and tp, so
        /// publications with no matching rows drop out despite the LEFT JOINs.
        /// </summary>
        public async Task<IEnumerable<ParecerPublicacaoMySQL>> GetParecerPublicacaoRevista(Parecer parecer)
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                // The inner query groups by publication, type, month and year. It sums edicao1 to
                // edicao5 and counts the nroEdicao fields above zero as quantidade. A row passes
                // the window when qtdeMes × idPeriodo is within MesInicio..MesFim; for example, 3
                // × 2 = 6 passes for months 1 to 6.
                var sql = $@"SELECT 
                                    {parecer.IdParecer} as IdParecer,
                                    codPublicacao as IdPublicacao,
                                    nomePublicacao as Publicacao,
                                    codTipoCirculacao as IdModalidade,
                                    ROUND((SUM(digital * quantidade) / SUM(quantidade)),0) as digital,
                                    ROUND((SUM(digitalSemSobreposicao * quantidade) / SUM(quantidade)),0) as digitalSemSobreposicao,
                                    ROUND((SUM(edicao1+edicao2+edicao3+edicao4+edicao5) / SUM(quantidade)),0) as impresso
                                FROM (
                                    SELECT
                                            p.codPublicacao, 
                                            p.nomePublicacao, 
                                            cr.codTipoCirculacao,
                                            cr.mes, 
                                            cr.ano, 
                                            edicaoDigital as digital,
                                            edicaoDigitalSemSobreposicao as digitalSemSobreposicao,
                                            SUM(edicao1) as edicao1, 
                                            SUM(edicao2) as edicao2, 
                                            SUM(edicao3) as edicao3, 
                                            SUM(edicao4) as edicao4, 
                                            SUM(edicao5) as edicao5,
                                            (
                                                SUM(IF(nroEdicao1 > 0, 1,0))
                                                +SUM(IF(nroEdicao2 > 0, 1,0))
                                                +SUM(IF(nroEdicao3 > 0, 1,0))
                                                +SUM(IF(nroEdicao4 > 0, 1,0))
                                                +SUM(IF(nroEdicao5 > 0, 1, 0))
                                            ) as quantidade
                                    FROM
                                        publicacao p
                                        LEFT JOIN circulacao_revista_complementar cr ON cr.codPublicacao = p.codPublicacao
                                        LEFT JOIN tipo_periodicidade tp ON cr.codTipoPeriodicidade = tp.codTipoPeriodicidade
                                    WHERE 
                                            p.codFiliado = {parecer.IdFiliado}
                                            AND p.codCirculacao = {parecer.IdCirculacao}
                                            AND tp.qtdeMes * cr.idPeriodo >= {parecer.Periodo.MesInicio}
                                            AND tp.qtdeMes * cr.idPeriodo <= {parecer.Periodo.MesFim}
                                            AND cr.anoFinal = {parecer.Ano}
                                    GROUP BY codPublicacao, codTipoCirculacao, mes, ano) as tbl
                                GROUP BY codPublicacao, codTipoCirculacao
                                ORDER BY nomePublicacao;";

                // Dapper maps the aliased columns by name onto ParecerPublicacaoMySQL.
                return await connection.QueryAsync<ParecerPublicacaoMySQL>(sql);
            }
        }

        /// <summary>
        /// Uses the same window filter as GetParecerPublicacaoRevista, but takes plain arguments
        /// and returns only ids and names. The outer GROUP BY lists each publication once.
        /// IdParecer is always 0 because no opinion is involved.
        /// </summary>
        public async Task<IEnumerable<ParecerPublicacaoMySQL>> GetParecerPublicacoes(int idFiliado, int idCirculacao, int mesInicio, int mesFim, int ano)
        {
            using (var connection = BaseRepository.ConnectionMySQL())
            {
                var sql = $@"
                                 SELECT 0 as IdParecer,
                                        codPublicacao as IdPublicacao,
                                        nomePublicacao as Publicacao
                                   FROM (SELECT p.codPublicacao, 
                                                p.nomePublicacao, 
                                                cr.codTipoCirculacao
                                           FROM publicacao p
                                           LEFT JOIN circulacao_revista_complementar cr ON cr.codPublicacao = p.codPublicacao
                                           LEFT JOIN tipo_periodicidade tp ON cr.codTipoPeriodicidade = tp.codTipoPeriodicidade
                                          WHERE p.codFiliado = {idFiliado}
                                            AND p.codCirculacao = {idCirculacao}
                                            AND tp.qtdeMes * cr.idPeriodo >= {mesInicio}
                                            AND tp.qtdeMes * cr.idPeriodo <= {mesFim}
                                            AND cr.anoFinal = {ano}
                                          GROUP BY codPublicacao, codTipoCirculacao, mes, ano) as tbl
                                  GROUP BY IdPublicacao
                                  ORDER BY nomePublicacao";

                return await connection.QueryAsync<ParecerPublicacaoMySQL>(sql);
            }
        }

        //GetModalidadeList
        public async Task<IEnumerable<Modalidade>> GetModalidadeList()
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                // Returns every modality, with no filter and no set order.
                var sql = $@"SELECT 
                                    IdModalidade,
                                    Descricao
                                FROM 
                                    Modalidade";

                return await connection.QueryAsync<Modalidade>(sql);
            }
        }

        public async Task<IEnumerable<PublicacaoModalidade>> GetPublicacaoModalidadeByIdParecer(int idParecer)
        {
            using (var connection = BaseRepository.ConnectionSQL("SPA"))
            {
                // Starts from ParecerPublicacao, so a publication with no modality still returns a
                // row. A publication with several modalities returns one row each, and each row
                // holds its own copy of that publication.
                var sql = $@"SELECT 
                                    pm.IdPublicacaoModalidade,
                                    pm.NumeroIJA,
                                    pm.NumeroIJAOrigem,
                                    pm.NumeroQUAVOMEX,
                                    m.IdModalidade,
                                    m.Descricao,
                                    pp.IdParecerPublicacao,
                                    pp.IdParecer,
                                    pp.IdPublicacao,
                                    pp.Publicacao,
                                    pp.CodigoRA,
                                    pp.Conforme
                                FROM ParecerPublicacao pp
                                    LEFT JOIN PublicacaoModalidade pm ON pp.IdParecerPublicacao = pm.IdParecerPublicacao
                                    LEFT JOIN Modalidade m ON m.IdModalidade = pm.IdModalidade
                                WHERE IdParecer = {idParecer}";

                // The row is split where the Modalidade columns start (IdModalidade) and where the
                // ParecerPublicacao columns start (IdParecerPublicacao). The lambda hangs both
                // parts on the PublicacaoModalidade.
                return await connection.QueryAsync<PublicacaoModalidade, Modalidade, ParecerPublicacao, PublicacaoModalidade>(
                    sql, (pm, m, pa) =>
                    {
                        pm.Modalidade = m;
                        pm.ParecerPublicacao = pa;
                        return pm;
                    }, splitOn: "IdModalidade, IdParecerPublicacao");
            }
        }
    }
}
