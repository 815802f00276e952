/*
 * Reads RelatorioItem and RelatorioTexto rows and saves texts through the SPA connection, and
 * reads permission, Parecer, publication, schedule and report data from spa_-prefixed MySQL
 * tables, shaping each result into an entity that Dapper fills by column alias. Each query that
 * joins spa_principal leaves out principals whose id_circulacao is 4, 7, 8 or 12. Several queries
 * GROUP BY their selected columns to fold the duplicate rows that their joins produce. The methods
 * share no state; each call opens and disposes its own connection.
 */
using Dapper;
using Entities.Spa;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;

namespace Repository.Spa
{
    public class ManutencaoRepository
    {
        /// <summary>
        /// Returns all RelatorioItem rows with no filter and no ORDER BY, so row order is whatever
        /// the server gives; Ordem is returned for callers that need a sequence.
        /// </summary>
        public async Task<IEnumerable<RelatorioItem>> GetRelatorioItem()
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("SPA"))
            {
                string sql = @"
                                SELECT 
                                    IdRelatorioItem, 
                                    Descricao, 
                                    Ordem 
                                FROM RelatorioItem";

                return await connection.QueryAsync<RelatorioItem>(sql);
            }
        }

        /// <summary>
        /// Inner-joins each text to its Resultado so the result's Descricao comes back with it;
        /// texts whose IdResultado has no Resultado row are not returned. The anonymous object's
        /// property names, IdCirculacao and the projected IdRelatorioItem, must match the @
        /// parameter names in the SQL.
        /// </summary>
        public async Task<IEnumerable<RelatorioTexto>> GetRelatorioItemTextos(int idCirculacao, int IdRelatorioItem)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("SPA"))
            {
                string sql = @"
                                SELECT rt.IdRelatorioTexto, rt.IdRelatorioItem, rt.IdCirculacao, rt.IdResultado, rt.Texto, r.Descricao
                                FROM RelatorioTexto rt,
                                     Resultado r
                                WHERE rt.IdResultado = r.IdResultado
                                AND IdCirculacao = @IdCirculacao
                                AND IdRelatorioItem = @IdRelatorioItem
                                ORDER BY IdResultado";

                return await connection.QueryAsync<RelatorioTexto>(sql, new { IdCirculacao = idCirculacao, IdRelatorioItem });
            }
        }

        /// <summary>
        /// Sends every non-empty text as one batched command, with one UPDATE-or-INSERT block per
        /// text. A null list throws at the foreach.
        /// </summary>
        public async Task SaveRelatorioItemTextos(List<RelatorioTexto> relatorioItemTextos)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("SPA"))
            {
                string sql = "";
                var parametros = new DynamicParameters();
                int indice = 0;
                // Parameter names get the running indice as a suffix so the blocks in one batch
                // don't collide; two non-empty texts produce @Texto0 and @Texto1 and so on. Texts
                // that are null or empty are skipped entirely, so their stored rows are left
                // unchanged rather than cleared.
                foreach (var relTexto in relatorioItemTextos)
                {
                    if (!string.IsNullOrEmpty(relTexto.Texto))
                    {
                        // The UPDATE matches by IdRelatorioTexto; when it touches no row and
                        // raised no error, the INSERT runs instead, so an id of 0 or an unknown id
                        // adds a new row. The INSERT has no column list, so the table's column
                        // order must match item, circulation, result, text.
                        sql += $@"
                                UPDATE RelatorioTexto
                                SET Texto = @Texto{indice}
                                WHERE IdRelatorioTexto = @IdRelatorioTexto{indice}
                                IF @@rowcount = 0 AND @@error = 0
                                    INSERT INTO RelatorioTexto
                                    VALUES (@IdRelatorioItem{indice},@IdCirculacao{indice},@IdResultado{indice},@Texto{indice});";
                        parametros.Add($"Texto{indice}", relTexto.Texto);
                        parametros.Add($"IdRelatorioTexto{indice}", relTexto.IdRelatorioTexto);
                        parametros.Add($"IdRelatorioItem{indice}", relTexto.IdRelatorioItem);
                        parametros.Add($"IdCirculacao{indice}", relTexto.IdCirculacao);
                        parametros.Add($"IdResultado{indice}", relTexto.IdResultado);
                        // Only included texts advance indice, so suffixes stay contiguous even
                        // when texts are skipped.
                        indice++;
                    }
                }

                // An empty list, or one where every text is empty, leaves sql blank and sends no
                // command.
                if (!string.IsNullOrEmpty(sql))
                    await connection.ExecuteAsync(sql, parametros);
            }
        }

        /// <summary>
        /// Turns each 'S' permission flag into 1 and any other value into 0, and fixes
        /// IdUsuarioConfig at 0.
        /// </summary>
        public async Task<IEnumerable<UsuarioConfig>> GetOldUsuariosConfig()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // The two LEFT JOINs select no columns; they can only repeat a user's row, and the
                // GROUP BY over user and flags folds those repeats back to one row per distinct
                // combination.
                string sql = @"
                                    SELECT 0 as IdUsuarioConfig,
                                       up.usuario_id IdUsuario,
                                       CASE WHEN up.agendar = 'S' THEN 1 ELSE 0 end Agendar,
                                       CASE WHEN up.elaborar = 'S' THEN 1 ELSE 0 end Elaborar,
                                       CASE WHEN up.aprovar = 'S' THEN 1 ELSE 0 end Aprovar,
                                       CASE WHEN up.manutencao = 'S' THEN 1 ELSE 0 end Manutencao
                                  FROM spa_usuario_permissao up
								  LEFT JOIN spa_auditor_responsavel ar
								    ON up.usuario_id = ar.id_auditor
								   AND ar.id_auditor is not null
								  LEFT JOIN spa_agenda_auditores aa
                                    ON up.usuario_id = aa.id_auditor
								   AND aa.id_auditor is not null
                                 GROUP BY IdUsuario,
                                          Agendar,
                                          Elaborar,
                                          Aprovar,
                                          Manutencao";
                return await connection.QueryAsync<UsuarioConfig>(sql);
            }
        }

        /// <summary>
        /// Builds one Parecer per spa_principal outside the excluded circulations; CriadoPor and
        /// AtualizadoPor are fixed at 99, and trimmed text fields come back as empty strings
        /// instead of null.
        /// </summary>
        public async Task<IEnumerable<Parecer>> GetOldPareceres()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Agenda, agenda auditor and status history joins each keep only the row with the
                // latest date for the principal. Publication results count as 0 when 'Conforme'
                // and 1 otherwise, and are summed. With three conforming publications the sum is
                // 0, giving IdResultado 1; one non-conforming gives 1, giving 2; no publications
                // gives a NULL sum and also 2. IdResponsavel takes the highest responsible
                // auditor, falling back to the highest scheduled auditor. Status 1 to 5 becomes 4
                // to 8, no history becomes 1, and any other status becomes NULL.
                string sql = @"
                                    SELECT p.id_pa_principal IdParecer,
                                           date(a.previsao_data_inicio) Inicio,
                                           date(a.previsao_data_fim) Fim,
                                           99 CriadoPor,
                                           99 AtualizadoPor,
	                                       p.id_gerente IdGerente,
                                           p.id_circulacao IdCirculacao,
                                           p.ano_periodo Ano,
                                           p.id_filiado IdFiliado,
                                           p.responsavel PrincipalExecutivo,
                                           p.funcao Funcao,
                                           IFNULL(trim(p.resp_circulacao), '') ResponsavelCirculacao,
                                           IFNULL(trim(p.email_circulacao), '') Email,
                                           IFNULL(trim(p.observacao), '') Observacao,
                                           case when sum(result.descricao) = 0 then 1 else 2 end IdResultado,
                                           ifnull(max(ar.id_auditor), max(aaudit.id_auditor)) IdResponsavel,
                                           p.id_tipo_auditoria IdTipoAuditoria,
                                           CASE WHEN sh.id_status = 1 then 4
                                                WHEN sh.id_status = 2 then 5
                                                WHEN sh.id_status = 3 then 6
                                                WHEN sh.id_status = 4 then 7
                                                WHEN sh.id_status = 5 then 8
                                                WHEN sh.id_status IS NULL then 1
	                                       END IdStatusParecer,                                           
                                           p.id_periodo IdPeriodo                                           
                                      FROM spa_principal p
                                      LEFT JOIN spa_agenda a
                                        ON p.id_pa_principal = a.id_pa_principal
                                       AND a.data_alteracao = (SELECT MAX(data_alteracao)
							                                     FROM spa_agenda
							                                    WHERE id_pa_principal = p.id_pa_principal)
                                      LEFT JOIN spa_agenda_auditores aaudit
                                        ON p.id_pa_principal = aaudit.id_pa_principal
                                       AND aaudit.data = (SELECT MAX(data)
							                                     FROM spa_agenda_auditores
							                                    WHERE id_pa_principal = p.id_pa_principal)
                                      LEFT JOIN spa_status_historico sh
                                        ON p.id_pa_principal = sh.id_pa_principal
                                       AND sh.data_hora = (SELECT MAX(data_hora)
							                                     FROM spa_status_historico
							                                    WHERE id_pa_principal = p.id_pa_principal)
                                      LEFT JOIN spa_auditor_responsavel ar
                                        ON p.id_pa_principal = ar.id_pa_principal
                                      LEFT JOIN spa_publicacao pub
                                        ON p.id_pa_principal = pub.id_pa_principal
                                      LEFT JOIN (SELECT result.id_resultado,
							                                        CASE WHEN result.descricao = 'Conforme' THEN 0 ELSE 1 end descricao
			                                       FROM spa_resultado result) result
	                                    ON pub.id_resultado = result.id_resultado
                                     WHERE p.id_circulacao not in (4, 7, 8, 12)
                                     GROUP BY IdParecer,
		                                      IdTipoAuditoria,
		                                      Inicio,
		                                      Fim,
		                                      IdStatusParecer,
		                                      CriadoPor,
		                                      AtualizadoPor,
		                                      IdGerente,
		                                      IdCirculacao,
		                                      IdPeriodo,
		                                      Ano,
		                                      IdFiliado,
		                                      PrincipalExecutivo,
		                                      Funcao,
		                                      ResponsavelCirculacao,
		                                      Email,
		                                      Observacao";

                return await connection.QueryAsync<Parecer>(sql);
            }
        }

        /// <summary>
        /// Returns one row per principal and publication, using only spa_publicacao rows with
        /// id_referencia 2, with the publication name from publicacao and the highest nro_ra as
        /// CodigoRA.
        /// </summary>
        public async Task<IEnumerable<ParecerPublicacao>> GetOldParecerPublicacoes()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Conforme is 1 only when every matched result is 'Conforme'. For example, 2
                // conforming out of 3 gives sum 2 and count 3, so the result is 0. Unmatched
                // results are NULL and drop out of both SUM and COUNT; when none match, the NULL
                // sum fails the comparison and gives 0.
                string sql = @"
                                    SELECT spapri.id_pa_principal IdParecer,
                                           spap.id_publicacao IdPublicacao,
                                           p.nomePublicacao Publicacao,
                                           MAX(spap.nro_ra) CodigoRA,
                                           case when sum(spar.Conforme) = count(spar.Conforme) then 1 else 0 end Conforme
                                      FROM spa_publicacao spap
								 INNER JOIN spa_principal spapri
								    ON spap.id_pa_principal = spapri.id_pa_principal
                                       AND spapri.id_circulacao not in (4, 7, 8, 12)
	                                 INNER JOIN publicacao p
                                        ON spap.id_publicacao = p.codPublicacao
								  LEFT JOIN (SELECT spar.id_resultado,
			                                       CASE WHEN spar.descricao = 'Conforme' THEN 1 ELSE 0 END Conforme
                                              FROM spa_resultado spar) spar
                                        ON spap.id_resultado = spar.id_resultado
								 WHERE spap.id_referencia = 2
                                     GROUP BY IdParecer,
                                              IdPublicacao,
                                              Publicacao";

                return await connection.QueryAsync<ParecerPublicacao>(sql);
            }
        }

        /// <summary>
        /// Pairs each reference-1 row (NumeroIJA) with the reference-2 row for the same opinion,
        /// publication and circulation type (NumeroQUAVOMEX). NumeroIJA is selected twice so both
        /// properties get the same value.
        /// </summary>
        public async Task<IEnumerable<PublicacaoModalidade>> GetOldPublicacaoModalidades()
        {
            // Because both spa_publicacao aliases are inner-joined, a reference-1 row with no
            // matching reference-2 row is left out.
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string sql = @"
                                    SELECT spap1.nro_aferido NumeroIJA,
                                           spap1.nro_aferido NumeroIJAOrigem,
	                                       spap2.nro_aferido NumeroQUAVOMEX,
                                           spap1.id_tipo_circulacao IdModalidade,	                                       
                                           spap1.id_pa_principal IdParecer,
	                                       spap1.id_publicacao IdPublicacao
                                      FROM spa_publicacao spap1,
                                           spa_publicacao spap2,
                                           spa_principal spapri
                                     WHERE spap1.id_pa_principal = spapri.id_pa_principal
                                       AND spapri.id_circulacao not in (4, 7, 8, 12)
                                       AND spap1.id_referencia = 1
                                       AND spap2.id_referencia = 2
                                       AND spap1.id_pa_principal = spap2.id_pa_principal
                                       AND spap1.id_publicacao = spap2.id_publicacao
                                       AND spap1.id_tipo_circulacao = spap2.id_tipo_circulacao
                                     GROUP BY IdParecer,
		                                      IdPublicacao,
		                                      IdModalidade,
		                                      NumeroIJA,
		                                      NumeroQUAVOMEX";

                // Dapper splits each row at IdModalidade and IdParecer. NumeroIJA, NumeroIJAOrigem
                // and NumeroQUAVOMEX fill PublicacaoModalidade, IdModalidade fills Modalidade, and
                // IdParecer and IdPublicacao fill ParecerPublicacao. The SELECT column order must
                // keep these split points in place.
                return await connection.QueryAsync<PublicacaoModalidade, Modalidade, ParecerPublicacao, PublicacaoModalidade>(
                    sql,
                    (pm, m, pa) =>
                    {
                        // Attaches the two split objects to the row's PublicacaoModalidade, which
                        // is the only object returned.
                        pm.Modalidade = m;
                        pm.ParecerPublicacao = pa;
                        return pm;
                    },
                    splitOn: "IdModalidade, IdParecer"
                );
            }
        }

        /// <summary>
        /// Turns each half-day auditor booking into a time range on its date: 'M' gives 08:00 to
        /// 12:00, 'T' gives 13:00 to 17:00, and any other periodo leaves Inicio and Fim NULL. The
        /// GROUP BY folds repeated bookings of the same user, Parecer and slot.
        /// </summary>
        public async Task<IEnumerable<AgendaAuditor>> GetOldAgendaAuditores()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                string sql = @"
                                    SELECT spapri.id_pa_principal IdParecer,
	                                       spaaa.id_auditor IdUsuario,
                                           CASE WHEN spaaa.periodo = 'M' THEN ADDTIME(CONVERT(data, DATETIME), '08:00:00')
			                                    WHEN spaaa.periodo = 'T' THEN ADDTIME(CONVERT(data, DATETIME), '13:00:00')
	                                       END Inicio,       
                                           CASE WHEN spaaa.periodo = 'M' THEN ADDTIME(CONVERT(data, DATETIME), '12:00:00')
			                                    WHEN spaaa.periodo = 'T' THEN ADDTIME(CONVERT(data, DATETIME), '17:00:00')
	                                       END Fim       
                                      FROM spa_agenda_auditores spaaa,
										   spa_principal spapri
									 WHERE spaaa.id_pa_principal = spapri.id_pa_principal
                                       AND spapri.id_circulacao not in (4, 7, 8, 12)
                                     GROUP BY IdParecer,
		                                      IdUsuario,
                                              Inicio,
                                              Fim";

                return await connection.QueryAsync<AgendaAuditor>(sql);
            }
        }

        /// <summary>
        /// Maps six subitem descriptions to IdRelatorioItem 4 to 9; any other description yields
        /// NULL.
        /// </summary>
        public async Task<IEnumerable<ParecerRelatorio>> GetOldParecerRelatorios()
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // The nested REPLACE calls remove <p> and </p>, turn <br /> into a newline through
                // MySQL's \n escape and &nbsp; into a space, and decode the listed accented-letter
                // entities. The text is then trimmed and converted to UTF8. Any other tag or
                // entity stays in the text.
                string sql = @"
                                    SELECT spais.id_pa_principal IdParecer,
                                           CASE
                                               WHEN spas.descricao = 'Resultados da Auditoria' THEN 4
                                               WHEN spas.descricao = 'Fatos Relevantes' THEN 5
                                               WHEN spas.descricao = 'Recomendações e Considerações' THEN 6
                                               WHEN spas.descricao = 'Divulgação de Relatórios Auditoriais' THEN 7
                                               WHEN spas.descricao = 'Metodologia' THEN 8
                                               WHEN spas.descricao = 'Fechamento' THEN 9
                                           END IdRelatorioItem,
                                           CONVERT(TRIM(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(REPLACE(spais.descricao, '<p>', ''), '<br />', '\n'), '</p>', ''), '&nbsp;', ' '), '&ccedil;', 'ç'), '&atilde;', 'ã'), '&otilde;', 'õ'), '&aacute;', 'á'), '&eacute;', 'é'), '&iacute;', 'í'), '&oacute;', 'ó'), '&uacute;', 'ú'), '&agrave;', 'à')) USING UTF8) Texto,
                                           spas.ordem_subitem Ordem
                                     FROM spa_item_subitem spais,
                                          spa_subitem spas,
                                          spa_principal spapri
                                    WHERE spais.id_pa_principal = spapri.id_pa_principal
                                      AND spapri.id_circulacao NOT IN (4,7,8,12)
                                      AND spais.id_subitem = spas.id_subitem
                                    GROUP BY IdParecer,
                                             IdRelatorioItem,
                                             Texto,
                                             Ordem";
                return await connection.QueryAsync<ParecerRelatorio>(sql);
            }
        }
    }
}
