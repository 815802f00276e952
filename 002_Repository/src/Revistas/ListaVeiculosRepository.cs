/*
 * Builds a flat list of magazine circulation rows for a report period by running four MySQL
 * queries through Dapper on one connection and joining their results. Post first turns the two
 * filter periods into six-digit yyyyMM strings. It then builds a shared period and vehicle WHERE
 * clause and an optional state clause, and splices both into each query's {0} and {1}
 * placeholders. The queries cover circulation by state for printed titles, for digital editions
 * mapped to their printed title, and the non-locatable single-copy remainder for each. All four
 * return the same ListaVeiculos columns.
 */
using Dapper;
using Entities.Revistas;
using Entities._Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Repository.Revistas
{
    /// <summary>
    /// Holds no state; each Post call opens and disposes its own MySQL connection.
    /// </summary>
    public class ListaVeiculosRepository
    {
        /// <summary>
        /// Expects filtros.periodo and filtros.periodoAnterior to be set, since both are read
        /// before any null check, while filtros.permissao may be null. Returns a materialized list
        /// in query order: printed, digital, digital non-locatable, then mapped non-locatable, with
        /// no deduplication or sorting.
        /// </summary>
        public IEnumerable<ListaVeiculos> Post(Filtros filtros)
        {
            // Zero-pads the month so the period matches the yyyyMM form the SQL builds with
            // CONCAT: mes 3 becomes "03" and mes 11 stays "11". Without the pad, month 3 would
            // give a five-digit value that sorts and compares wrongly against six-digit ones.
            string periodo = filtros.periodo.mes < 10 ? filtros.periodo.ano.ToString() + "0" + filtros.periodo.mes.ToString() : filtros.periodo.ano.ToString() + filtros.periodo.mes.ToString();
            // Same padding for the earlier bound; this value is used only in the branch where
            // vehicle ids are given.
            string periodoAnterior = filtros.periodoAnterior.mes < 10 ? filtros.periodoAnterior.ano.ToString() + "0" + filtros.periodoAnterior.mes.ToString() : filtros.periodoAnterior.ano.ToString() + filtros.periodoAnterior.mes.ToString();

            string sqlVeiculos = string.Empty;

            // With ids, a circulation row qualifies only when both its start month and its end
            // month fall inside periodoAnterior..periodo. Without ids, a row qualifies when its
            // start-to-end span contains periodo, and periodoAnterior plays no part. The periods
            // are spliced in unquoted as numeric literals, while the ids go through the
            // @idsVeiculos parameter.
            if (filtros.idsVeiculos != null && filtros.idsVeiculos.Count() > 0)
            {
                // IF(CR.mes < 10, CONCAT(0, CR.mes), CR.mes) mirrors the C# padding so both sides
                // of BETWEEN use yyyyMM. P.codPublicacao is whatever each query's P alias holds,
                // which in the mapped digital queries is the printed title from the derived table.
                sqlVeiculos = @"P.codPublicacao IN @idsVeiculos
                              AND CONCAT(CR.ano, IF(CR.mes < 10, CONCAT(0, CR.mes), CR.mes)) BETWEEN " + periodoAnterior + @" AND " + periodo + @"
                              AND CONCAT(CR.anoFinal, IF(CR.mesFinal < 10, CONCAT(0, CR.mesFinal), CR.mesFinal)) BETWEEN " + periodoAnterior + @" AND " + periodo;
            }
            else
            {
                // Reads as periodo BETWEEN the row's start yyyyMM AND its end yyyyMM, so
                // multi-month rows covering the period are included.
                sqlVeiculos = @"" + periodo + @" BETWEEN CONCAT(CR.ano,IF(CR.mes < 10,CONCAT(0,CR.mes),CR.mes)) AND CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal))";
            }            

            // Stays empty, meaning no state restriction, unless a usable estados list is present.
            string _filtroEstadoFiliados = string.Empty;
            // Any exception here, including the NullReferenceException when filtros.permissao is
            // null, is swallowed and leaves the state filter empty, so the queries then run for
            // every state.
            try
            {
                // The exact string "0,0,0" is treated like a missing list and adds no filter.
                if (filtros.permissao.estados != null && !filtros.permissao.estados.Equals("0,0,0"))
                {
                    // Each comma-separated entry is trimmed and parsed, and one that isn't an
                    // integer becomes -1 instead of throwing, so the IN list stays purely numeric.
                    // For example " 12, x,35" yields 12,-1,35. Select is lazy and is evaluated by
                    // string.Join on the next line.
                    var idsEstados = filtros.permissao.estados.Split(',').Select(e => { int id; return int.TryParse(e.Trim(), out id) ? id : -1; });
                    // Starts with AND because it is appended after the other WHERE conditions. It
                    // filters on the publication's seat state, P.codUfSede, not on the state of
                    // the circulation row.
                    _filtroEstadoFiliados = @"AND P.codUfSede IN (" + string.Join(",", idsEstados) + ")";
                }
            }
            catch { }

            // The connection is disposed when Post returns. All four queries have finished by
            // then, because Dapper's Query buffers results by default and AddRange enumerates
            // them.
            using (var cn = BaseRepository.ConnectionMySQL())
            {
                // Printed circulation by state from circulacao_revista, for publications with
                // codCirculacao 1 or 11 and any type except 11. periodo and periodoFinal become
                // the first day of the start and end month. Types 5 to 8 get " - Extraordinária"
                // appended to the name. idTipoFormato is 2 'Digital' only for type 2 with
                // codCirculacao 11, and otherwise 1 'Impresso'. idCidadeSede packs state and city
                // as codUfSede*100000 + codCidadeSede, so 35 and 123 give 3500123. Every join is
                // INNER, so a row with no match in any lookup is dropped.
                var sqlImpresso = @"SELECT SQL_CACHE
                            STR_TO_DATE(CONCAT(CR.ano, '-', CR.mes, '-', 1), '%Y-%c-%e') AS periodo,
                            STR_TO_DATE(CONCAT(CR.anoFinal, '-', CR.mesFinal, '-', 1), '%Y-%c-%e') AS periodoFinal,
                            P.codPublicacao AS idVeiculo, 
                            CASE 
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            F.nomeFiliado,
                            F.site,
                            (SELECT municipio FROM geo_lat_long_city_br WHERE cod_municipio = F.codCidade AND cod_uf = F.codUf) as cidade,
                            (SELECT uf FROM geo_uf_cods WHERE cod_uf = F.codUf) AS UF,
                            P.codTipoPublicacao AS idTipoEdicao,
                            TPU.descricaoCodTipoPublicacao AS descricaoTipoEdicao,
                            GUCS.cod_region AS idRegiaoSede,
                            GRS.region AS descricaoRegiaoSede,
                            P.codUfSede AS idEstadoSede,
                            GUCS.estado AS descricaoEstadoSede,                
                            (P.codUfSede*100000 + P.codCidadeSede) AS idCidadeSede,        
                            GLLCB.municipio AS descricaoCidadeSede,
                            GUC.cod_region AS idRegiao,
                            GR.region AS descricaoRegiao,
                            CR.codEstado AS idEstado,
                            GUC.estado AS descricaoEstado,
                            LOWER(CONCAT('BR-',GUC.uf)) AS paisUf,
                            IF(CR.metropolitana = 'S',1,0) AS flagCapital,
                            IF(P.codTipoPublicacao = 2 AND P.codCirculacao = 11,2,1) AS idTipoFormato,
                            IF(P.codTipoPublicacao = 2 AND P.codCirculacao = 11,'Digital','Impresso') AS descricaoTipoFormato, 
                            CR.codTipoCirculacao AS idTipoVenda,
                            TC.descricaoTipoCirculacao AS descricaoTipoVenda,
                            CR.codTipoPeriodicidade AS idTipoPeriodicidade,
                            TPE.descricaoTipoPeriodicidade AS descricaoTipoPeriodicidade,
                            CR.qtdeCirculacao AS circulacao
                    FROM 
                            circulacao_revista CR
                    INNER JOIN
                            publicacao P ON P.codPublicacao = CR.codPublicacao
                    INNER JOIN
                            filiado_impresso F ON F.codFiliado = P.codFiliado
                    INNER JOIN
                            tipo_publicacao TPU ON TPU.codTipoPublicacao = P.codTipoPublicacao                
                    INNER JOIN
                            tipo_circulacao TC ON TC.codTipoCirculacao = CR.codTipoCirculacao
                    INNER JOIN
                            tipo_periodicidade TPE ON TPE.codTipoPeriodicidade = CR.codTipoPeriodicidade
                    INNER JOIN
                            geo_uf_cods GUCS ON GUCS.cod_uf = P.codUfSede
                    INNER JOIN
                            geo_regions GRS ON GRS.cod_region = GUCS.cod_region 
                    INNER JOIN
                            geo_lat_long_city_br GLLCB ON GLLCB.cod_municipio = P.codCidadeSede AND GLLCB.cod_uf = P.codUfSede
                    INNER JOIN
                            geo_uf_cods GUC ON GUC.cod_uf = CR.codEstado
                    INNER JOIN
                            geo_regions GR ON GR.cod_region = GUC.cod_region                         
                    WHERE
                            {0}
                            AND P.codCirculacao IN (1,11)
                            AND P.codTipoPublicacao NOT IN (11)
                            {1}"
                            .Replace("{0}", sqlVeiculos)
                            .Replace("{1}", _filtroEstadoFiliados);

                // Circulation of type-11 publications, reported under their printed counterpart.
                // The derived table pairs each type-11 publication PD with an active type-2
                // publication P whose trimmed name equals PD's name cut at the first " -", so
                // "Name - Digital" maps to "Name"; both need codCirculacao 1. The derived
                // codTipoPublicacao is the lowest type among same-named publications seated in
                // PD's state, and it drives idTipoEdicao and the suffix, while idVeiculo and the
                // seat location come from P. A PD matching several P rows repeats its circulation
                // once per match.
                var sqlDigital = @"SELECT SQL_CACHE
                        STR_TO_DATE(CONCAT(CR.ano, '-', CR.mes, '-', 1), '%Y-%c-%e') AS periodo,
                        STR_TO_DATE(CONCAT(CR.anoFinal, '-', CR.mesFinal, '-', 1), '%Y-%c-%e') AS periodoFinal,
                        P.codPublicacao AS idVeiculo, 
                            CASE
                                WHEN P.codTipoPublicacao IN (5, 6, 7, 8) THEN CONCAT(P.nomePublicacao, ' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            F.nomeFiliado,
                            F.site,
                            (SELECT municipio FROM geo_lat_long_city_br WHERE cod_municipio = F.codCidade AND cod_uf = F.codUf) as cidade,
                            (SELECT uf FROM geo_uf_cods WHERE cod_uf = F.codUf) AS UF,
                            P.codTipoPublicacao AS idTipoEdicao,
                            TPU.descricaoCodTipoPublicacao AS descricaoTipoEdicao,
                            GUCS.cod_region AS idRegiaoSede,
                            GRS.region AS descricaoRegiaoSede,
                            P.codUfSede AS idEstadoSede,
                            GUCS.estado AS descricaoEstadoSede,                
                            (P.codUfSede * 100000 + P.codCidadeSede) AS idCidadeSede,
                              GLLCB.municipio AS descricaoCidadeSede,
                            GUC.cod_region AS idRegiao,
                            GR.region AS descricaoRegiao,
                            CR.codEstado AS idEstado,
                            GUC.estado AS descricaoEstado,
                            LOWER(CONCAT('BR-', GUC.uf)) AS paisUf,
                             IF(CR.metropolitana = 'S', 1, 0) AS flagCapital,
                            2 AS idTipoFormato,
                            'Digital' AS descricaoTipoFormato,
                            CR.codTipoCirculacao AS idTipoVenda,
                            TC.descricaoTipoCirculacao AS descricaoTipoVenda,
                            CR.codTipoPeriodicidade AS idTipoPeriodicidade,
                            TPE.descricaoTipoPeriodicidade AS descricaoTipoPeriodicidade,
                            CR.qtdeCirculacao AS circulacao
                    FROM
                            circulacao_revista CR
                    INNER JOIN
                            (
                              SELECT
                                  PD.codPublicacao AS codPublicacaoDigital,
                                  P.codPublicacao,
                                  P.codFiliado,
                                  TRIM(SUBSTRING(PD.nomePublicacao, 1, INSTR(PD.nomePublicacao, ' -'))) AS nomePublicacao,
                                  (SELECT
                                      codTipoPublicacao
                                  FROM
                                      publicacao
                                  WHERE
                                      TRIM(nomePublicacao) = TRIM(SUBSTRING(PD.nomePublicacao, 1, INSTR(PD.nomePublicacao, ' -')))
                                      AND codUfSede = PD.codUfSede 
                                  ORDER BY codTipoPublicacao
                                  LIMIT 1
                                  ) AS codTipoPublicacao,
                                  P.codTipoPublicacao AS codTipoPublicacaoDigital, 
                                  P.codUfSede,
                                  P.codCidadeSede
                              FROM
                                  publicacao PD
                              INNER JOIN
                                  publicacao P ON TRIM(P.nomePublicacao) = TRIM(SUBSTRING(PD.nomePublicacao, 1, INSTR(PD.nomePublicacao, ' -')))
                                  AND P.codCirculacao IN(1)
                                  AND P.codTipoPublicacao = 2
                              WHERE
                                  PD.codTipoPublicacao = 11
                                  AND PD.codCirculacao IN(1)
                                  AND P.codCirculacao IN(1)
                                  AND P.status = 'A'
                              ) P ON P.codPublicacaoDigital = CR.codPublicacao
                    INNER JOIN
                            filiado_impresso F ON F.codFiliado = P.codFiliado
                    INNER JOIN
                            tipo_publicacao TPU ON TPU.codTipoPublicacao = P.codTipoPublicacao
                    INNER JOIN
                            tipo_circulacao TC ON TC.codTipoCirculacao = CR.codTipoCirculacao
                    INNER JOIN
                            tipo_periodicidade TPE ON TPE.codTipoPeriodicidade = CR.codTipoPeriodicidade
                    INNER JOIN
                            geo_uf_cods GUCS ON GUCS.cod_uf = P.codUfSede
                    INNER JOIN
                            geo_regions GRS ON GRS.cod_region = GUCS.cod_region
                    INNER JOIN
                            geo_lat_long_city_br GLLCB ON GLLCB.cod_municipio = P.codCidadeSede AND GLLCB.cod_uf = P.codUfSede
                    INNER JOIN
                            geo_uf_cods GUC ON GUC.cod_uf = CR.codEstado
                    INNER JOIN
                            geo_regions GR ON GR.cod_region = GUC.cod_region
                    WHERE
                        {0}
                        {1}"
                    .Replace("{0}", sqlVeiculos)
                    .Replace("{1}", _filtroEstadoFiliados);

                // Non-locatable single-copy sales of codCirculacao 11 publications, read from
                // circulacao_revista_complementar. Only codTipoCirculacao 1 rows with a positive
                // vendaAvulsaNaoLocalizavel are kept, and that amount becomes the circulation.
                // Because these sales have no state, the location columns are fixed to region 0,
                // state 1, 'Não Localizável' and 'BR-NL', with a NULL flagCapital, and the query
                // does not join on the row's state.
                var sqlDigitalNaoLocalizavel = @"SELECT SQL_CACHE
                            STR_TO_DATE(CONCAT(CR.ano, '-', CR.mes, '-', 1), '%Y-%c-%e') AS periodo,
                            STR_TO_DATE(CONCAT(CR.anoFinal, '-', CR.mesFinal, '-', 1), '%Y-%c-%e') AS periodoFinal,
                            P.codPublicacao AS idVeiculo, 
                            CASE
                                WHEN P.codTipoPublicacao IN (5, 6, 7, 8) THEN CONCAT(P.nomePublicacao, ' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            F.nomeFiliado,
                            F.site,
                            (SELECT municipio FROM geo_lat_long_city_br WHERE cod_municipio = F.codCidade AND cod_uf = F.codUf) as cidade,
                            (SELECT uf FROM geo_uf_cods WHERE cod_uf = F.codUf) AS UF,
                            P.codTipoPublicacao AS idTipoEdicao,
                            TPU.descricaoCodTipoPublicacao AS descricaoTipoEdicao,
                            GUCS.cod_region AS idRegiaoSede,
                            GRS.region AS descricaoRegiaoSede,
                            P.codUfSede AS idEstadoSede,
                            GUCS.estado AS descricaoEstadoSede,                
                            (P.codUfSede * 100000 + P.codCidadeSede) AS idCidadeSede,
                              GLLCB.municipio AS descricaoCidadeSede,
                            0 AS idRegiao,
                            'Não Localizável' AS descricaoRegiao,
                            1 AS idEstado,
                            'Não Localizável' AS descricaoEstado,
                            'BR-NL' AS paisUf,
                            NULL AS flagCapital,
                            2 AS idTipoFormato,
                            'Digital' AS descricaoTipoFormato,
                            CR.codTipoCirculacao AS idTipoVenda,
                            TC.descricaoTipoCirculacao AS descricaoTipoVenda,
                            CR.codTipoPeriodicidade AS idTipoPeriodicidade,
                            TPE.descricaoTipoPeriodicidade AS descricaoTipoPeriodicidade,
                            CR.vendaAvulsaNaoLocalizavel AS circulacao
                    FROM
                           circulacao_revista_complementar CR
                    INNER JOIN
                           publicacao P ON P.codPublicacao = CR.codPublicacao
                    INNER JOIN
                            filiado_impresso F ON F.codFiliado = P.codFiliado
                    INNER JOIN
                            tipo_publicacao TPU ON TPU.codTipoPublicacao = P.codTipoPublicacao
                    INNER JOIN
                            tipo_circulacao TC ON TC.codTipoCirculacao = CR.codTipoCirculacao
                    INNER JOIN
                            tipo_periodicidade TPE ON TPE.codTipoPeriodicidade = CR.codTipoPeriodicidade
                    INNER JOIN
                            geo_uf_cods GUCS ON GUCS.cod_uf = P.codUfSede
                    INNER JOIN
                            geo_regions GRS ON GRS.cod_region = GUCS.cod_region
                    INNER JOIN
                            geo_lat_long_city_br GLLCB ON GLLCB.cod_municipio = P.codCidadeSede AND GLLCB.cod_uf = P.codUfSede
                    WHERE
                        {0}                    
                        AND CR.codTipoCirculacao = 1
                        AND CR.vendaAvulsaNaoLocalizavel > 0
                        AND P.codCirculacao IN (11)
                        {1}"
                    .Replace("{0}", sqlVeiculos)
                    .Replace("{1}", _filtroEstadoFiliados);

                // Same non-locatable shape and filters as the previous query. Here the
                // complementary rows are reached through sqlDigital's type-11-to-printed mapping
                // instead of a direct publication join, and there is no codCirculacao 11
                // condition. These rows are also labelled idTipoFormato 2 'Digital'.
                var sqlImpressoNaoLocalizavel = @"SELECT
                            STR_TO_DATE(CONCAT(CR.ano, '-', CR.mes, '-', 1), '%Y-%c-%e') AS periodo,
                            STR_TO_DATE(CONCAT(CR.anoFinal, '-', CR.mesFinal, '-', 1), '%Y-%c-%e') AS periodoFinal,
                            P.codPublicacao AS idVeiculo,
                            CASE
                                WHEN P.codTipoPublicacao IN(5, 6, 7, 8) THEN CONCAT(P.nomePublicacao, ' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            F.nomeFiliado,
                            F.site,
                            (SELECT municipio FROM geo_lat_long_city_br WHERE cod_municipio = F.codCidade AND cod_uf = F.codUf) as cidade,
                            (SELECT uf FROM geo_uf_cods WHERE cod_uf = F.codUf) AS UF,
                            P.codTipoPublicacao AS idTipoEdicao,
                            TPU.descricaoCodTipoPublicacao AS descricaoTipoEdicao,
                            GUCS.cod_region AS idRegiaoSede,
                            GRS.region AS descricaoRegiaoSede,
                            P.codUfSede AS idEstadoSede,
                            GUCS.estado AS descricaoEstadoSede,
                            (P.codUfSede * 100000 + P.codCidadeSede) AS idCidadeSede,
                            GLLCB.municipio AS descricaoCidadeSede,
                            0 AS idRegiao,
                            'Não Localizável' AS descricaoRegiao,
                            1 AS idEstado,
                            'Não Localizável' AS descricaoEstado,
                            'BR-NL' AS paisUf,
                            NULL AS flagCapital,
                            2 AS idTipoFormato,
                            'Digital' AS descricaoTipoFormato,
                            CR.codTipoCirculacao AS idTipoVenda,
                            TC.descricaoTipoCirculacao AS descricaoTipoVenda,
                            CR.codTipoPeriodicidade AS idTipoPeriodicidade,
                            TPE.descricaoTipoPeriodicidade AS descricaoTipoPeriodicidade,
                            CR.vendaAvulsaNaoLocalizavel AS circulacao
                    FROM
                           circulacao_revista_complementar CR
                    INNER JOIN
                            (
                              SELECT
                                  PD.codPublicacao AS codPublicacaoDigital,
                                  P.codPublicacao,
                                  P.codFiliado,
                                  TRIM(SUBSTRING(PD.nomePublicacao, 1, INSTR(PD.nomePublicacao, ' -'))) AS nomePublicacao,
                                  (SELECT
                                      codTipoPublicacao
                                  FROM
                                      publicacao
                                  WHERE
                                      TRIM(nomePublicacao) = TRIM(SUBSTRING(PD.nomePublicacao, 1, INSTR(PD.nomePublicacao, ' -')))
                                      AND codUfSede = PD.codUfSede 
                                  ORDER BY codTipoPublicacao
                                  LIMIT 1
                                  ) AS codTipoPublicacao,
                                  P.codTipoPublicacao AS codTipoPublicacaoDigital,
                                  P.codUfSede,
                                  P.codCidadeSede
                              FROM
                                  publicacao PD
                              INNER JOIN
                                  publicacao P ON TRIM(P.nomePublicacao) = TRIM(SUBSTRING(PD.nomePublicacao, 1, INSTR(PD.nomePublicacao, ' -')))
                                  AND P.codCirculacao IN(1)
                                  AND P.codTipoPublicacao = 2
                              WHERE
                                  PD.codTipoPublicacao = 11
                                  AND PD.codCirculacao IN(1)
                                  AND P.codCirculacao IN(1)
                                  AND P.status = 'A'
                              ) P ON P.codPublicacaoDigital = CR.codPublicacao
                    INNER JOIN
                            filiado_impresso F ON F.codFiliado = P.codFiliado
                    INNER JOIN
                            tipo_publicacao TPU ON TPU.codTipoPublicacao = P.codTipoPublicacao
                    INNER JOIN
                            tipo_circulacao TC ON TC.codTipoCirculacao = CR.codTipoCirculacao
                    INNER JOIN
                            tipo_periodicidade TPE ON TPE.codTipoPeriodicidade = CR.codTipoPeriodicidade
                    INNER JOIN
                            geo_uf_cods GUCS ON GUCS.cod_uf = P.codUfSede
                    INNER JOIN
                            geo_regions GRS ON GRS.cod_region = GUCS.cod_region
                    INNER JOIN
                            geo_lat_long_city_br GLLCB ON GLLCB.cod_municipio = P.codCidadeSede AND GLLCB.cod_uf = P.codUfSede
                    WHERE
                        {0}                    
                        AND CR.codTipoCirculacao = 1
                        AND CR.vendaAvulsaNaoLocalizavel > 0
                        {1}"
                    .Replace("{0}", sqlVeiculos)
                    .Replace("{1}", _filtroEstadoFiliados);


                // Collects the four result sets in order; a publication can appear in several of
                // them, and nothing merges or sorts the rows.
                var listaVeiculos = new List<ListaVeiculos>();

                // One parameter object serves all four queries. @idsVeiculos appears only in the
                // ids branch of the clause, so when no ids are given the parameters stay empty.
                var parametros = new DynamicParameters();
                if (filtros.idsVeiculos != null && filtros.idsVeiculos.Count() > 0)
                {
                    // Dapper expands an array bound to IN @idsVeiculos into one parameter per
                    // element, so three ids become a three-item list.
                    parametros.Add("idsVeiculos", filtros.idsVeiculos.ToArray());
                }

                // Each Query call runs synchronously on the same open connection, one after
                // another.
                listaVeiculos.AddRange(cn.Query<ListaVeiculos>(sqlImpresso, parametros));
                listaVeiculos.AddRange(cn.Query<ListaVeiculos>(sqlDigital, parametros));
                listaVeiculos.AddRange(cn.Query<ListaVeiculos>(sqlDigitalNaoLocalizavel, parametros));
                listaVeiculos.AddRange(cn.Query<ListaVeiculos>(sqlImpressoNaoLocalizavel, parametros));

                return listaVeiculos;
            }
        }
    }
}
