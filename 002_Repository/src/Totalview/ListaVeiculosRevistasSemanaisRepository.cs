/*
 * Collects, for one requested month, per-state summed circulation for publications with
 * periodicity code 2, plus sales recorded without a location. Post formats the filter's year and
 * month as a yyyymm number, embeds it in four SQL texts and runs them one after another over a
 * single Dapper connection. It concatenates located print, located digital, non-localizable print
 * and non-localizable digital rows in that order. Digital rows belong to type-11 publications
 * matched by name to an active type-2 partner and are listed under that partner's code. The
 * non-localizable queries replace the geography joins with fixed region and state values.
 */
using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;

namespace Repository.Totalview
{
    /// <summary>
    /// Stateless: no fields, so nothing is shared between calls and each Post opens its own
    /// connection.
    /// </summary>
    public class ListaVeiculosRevistasSemanaisRepository
    {
        /// <summary>
        /// Only filtros.periodo is read, and an empty list comes back when nothing matches. The
        /// four result sets are appended, not combined, so a single idVeiculo may appear in several
        /// rows: per state, per format, and once more as non-localizable. Totals per publication
        /// must be summed by the caller.
        /// </summary>
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            // The using block closes the connection when it ends. Dapper's Query is buffered by
            // default, so every row is already materialized by then.
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {

                // Months 1 to 9 get a leading zero so the result always has two month digits: ano
                // 2222 with mes 3 gives "222203", and mes 12 gives "222212". Without padding,
                // month 3 would give "22223", breaking the comparison with the padded range built
                // in SQL. The text goes in unquoted and MySQL compares it as a number.
                string periodoDestino = filtros.periodo.mes < 10 ? filtros.periodo.ano.ToString() + "0" + filtros.periodo.mes.ToString() : filtros.periodo.ano.ToString() + filtros.periodo.mes.ToString();

                // Sums qtdeCirculacao per publication, region, state and format for publications
                // with circulation code 1 or 11 and periodicity 2, excluding type 11. Rows count
                // when periodoDestino lies within their padded start and end year/month, both ends
                // included. Type 2 with circulation code 11 is reported as format 2 Digital and
                // everything else as format 1 Impresso. Type codes 5 to 8 gain ' -
                // Extraordinária'. Inner joins to geo_uf_cods and geo_regions drop rows whose
                // state or region has no entry.
                string sqlImpresso = @"SELECT SQL_CACHE                            
                            P.codPublicacao AS idVeiculo, 
                            CASE 
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            IF(P.codTipoPublicacao = 2 AND P.codCirculacao = 11,2,1) AS idTipoFormato,
                            IF(P.codTipoPublicacao = 2 AND P.codCirculacao = 11,'Digital','Impresso') AS descricaoTipoFormato,
                            GUC.cod_region AS idRegiao,
                            GR.region AS descricaoRegiao,
                            CR.codEstado AS idEstado,
                            GUC.estado AS descricaoEstado,
                            LOWER(CONCAT('BR-',GUC.uf)) AS paisUf,                            
                            SUM(CR.qtdeCirculacao) AS metrica
                    FROM 
                            circulacao_revista CR
                    INNER JOIN
                            publicacao P ON P.codPublicacao = CR.codPublicacao                    
                    INNER JOIN
                            geo_uf_cods GUC ON GUC.cod_uf = CR.codEstado
                    INNER JOIN
                            geo_regions GR ON GR.cod_region = GUC.cod_region                         
                    WHERE
                            " + periodoDestino + @" BETWEEN CONCAT(CR.ano,IF(CR.mes < 10,CONCAT(0,CR.mes),CR.mes)) AND CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal))
                            AND P.codCirculacao IN (1,11)
                            AND P.codTipoPublicacao NOT IN (11)
                            AND P.codTipoPeriodicidade IN (2)
                    GROUP BY
                            idVeiculo, idRegiao, idEstado, idTipoFormato";

                // Handles type-11 publications with circulation code 1 and periodicity 2. The
                // derived table trims each name up to the first ' -' and matches active type-2
                // publications with periodicity 2 and circulation code 1 that carry exactly that
                // name, so 'Abc - Xyz' matches 'Abc'. The partner's code is used as idVeiculo and
                // the format is fixed at 2. The Extraordinária test reads a type code from one
                // same-named row picked by LIMIT 1. Several partners with the same name each
                // receive the full circulation.
                string sqlDigital = @"SELECT SQL_CACHE                        
                            P.codPublicacao AS idVeiculo, 
                            CASE 
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            2 AS idTipoFormato,
                            'Digital' AS descricaoTipoFormato, 
                            GUC.cod_region AS idRegiao,
                            GR.region AS descricaoRegiao,
                            CR.codEstado AS idEstado,
                            GUC.estado AS descricaoEstado,
                            LOWER(CONCAT('BR-',GUC.uf)) AS paisUf,
                            SUM(CR.qtdeCirculacao) AS metrica
                    FROM 
                            circulacao_revista CR
                    INNER JOIN
                            (
                              SELECT 
                                  PD.codPublicacao AS codPublicacaoDigital,
                                  P.codPublicacao, 
                                  P.codTipoPeriodicidade,
                                  TRIM(SUBSTRING(PD.nomePublicacao,1,INSTR(PD.nomePublicacao, ' -'))) AS nomePublicacao,
                                  (SELECT 
                                      codTipoPublicacao
                                  FROM 
                                      publicacao 
                                  WHERE 
                                      TRIM(nomePublicacao) = TRIM(SUBSTRING(PD.nomePublicacao,1,INSTR(PD.nomePublicacao, ' -')))     
                                  LIMIT 1
                                  ) AS codTipoPublicacao,
                                  P.codTipoPublicacao AS codTipoPublicacaoDigital
                              FROM 
                                  publicacao PD
                              INNER JOIN
                                  publicacao P ON TRIM(P.nomePublicacao) = TRIM(SUBSTRING(PD.nomePublicacao,1,INSTR(PD.nomePublicacao, ' -')))
                                  AND P.codCirculacao IN (1)
                                  AND P.codTipoPublicacao = 2
                                  AND P.codTipoPeriodicidade IN (2)
                              WHERE
                                  PD.codTipoPublicacao = 11
                                  AND PD.codTipoPeriodicidade IN (2)
                                  AND PD.codCirculacao IN (1)
                                  AND P.codCirculacao IN (1)
                                  AND P.status = 'A'                                          
                              ) P ON P.codPublicacaoDigital = CR.codPublicacao                                                   
                    INNER JOIN
                            geo_uf_cods GUC ON GUC.cod_uf = CR.codEstado
                    INNER JOIN
                            geo_regions GR ON GR.cod_region = GUC.cod_region        
                    WHERE
                            " + periodoDestino + @" BETWEEN CONCAT(CR.ano,IF(CR.mes < 10,CONCAT(0,CR.mes),CR.mes)) AND CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal))                            
                    GROUP BY
                            idVeiculo, idRegiao, idEstado, idTipoFormato";

                // Draws on circulacao_revista_complementar and sums vendaAvulsaNaoLocalizavel for
                // circulation code 11 and periodicity 2. Only rows with codTipoCirculacao 1 and a
                // value above zero are used. No publication-type filter applies, so a type-2
                // publication yields format 2 Digital and any other yields format 1 Impresso.
                // Region 0, state 1 and uppercase 'BR-NL' are constants, so grouping collapses to
                // one row per publication and format.
                string sqlNaoLocalizavelImpresso = @"SELECT SQL_CACHE                                                
                            P.codPublicacao AS idVeiculo, 
                            CASE 
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            IF(P.codTipoPublicacao = 2 AND P.codCirculacao = 11,2,1) AS idTipoFormato,
                            IF(P.codTipoPublicacao = 2 AND P.codCirculacao = 11,'Digital','Impresso') AS descricaoTipoFormato,
                            0 AS idRegiao,
                            'Não Localizável' AS descricaoRegiao,
                            1 AS idEstado,
                            'Não Localizável' AS descricaoEstado,
                            'BR-NL' AS paisUf,
                            SUM(CR.vendaAvulsaNaoLocalizavel) AS metrica
                    FROM 
                            circulacao_revista_complementar CR
                    INNER JOIN
                            publicacao P ON P.codPublicacao = CR.codPublicacao                                                                               
                    WHERE
                            " + periodoDestino + @" BETWEEN CONCAT(CR.ano,IF(CR.mes < 10,CONCAT(0,CR.mes),CR.mes)) AND CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal))                            
                            AND P.codCirculacao IN (11)
                            AND P.codTipoPeriodicidade IN (2)
                            AND CR.codTipoCirculacao = 1
                            AND CR.vendaAvulsaNaoLocalizavel > 0
                    GROUP BY
                            idVeiculo, idRegiao, idEstado, idTipoFormato";

                // Pairs type-11 publications with type-2 partners exactly as sqlDigital does for
                // periodicity 2. It sums the complementary table's non-localizable sales, filtered
                // by codTipoCirculacao 1 and positive values. Every row has format 2 and the same
                // fixed region, state and paisUf as the non-localizable print query.
                string sqlNaoLocalizavelDigital = @"SELECT SQL_CACHE                                                 
                            P.codPublicacao AS idVeiculo, 
                            CASE 
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            2 AS idTipoFormato,
                            'Digital' AS descricaoTipoFormato, 
                            0 AS idRegiao,
                            'Não Localizável' AS descricaoRegiao,
                            1 AS idEstado,
                            'Não Localizável' AS descricaoEstado,
                            'BR-NL' AS paisUf,
                            SUM(CR.vendaAvulsaNaoLocalizavel) AS metrica
                    FROM 
                            circulacao_revista_complementar CR
                    INNER JOIN
                            (
                              SELECT 
                                  PD.codPublicacao AS codPublicacaoDigital,
                                  P.codPublicacao, 
                                  P.codTipoPeriodicidade,
                                  TRIM(SUBSTRING(PD.nomePublicacao,1,INSTR(PD.nomePublicacao, ' -'))) AS nomePublicacao,
                                  (SELECT 
                                      codTipoPublicacao
                                  FROM 
                                      publicacao 
                                  WHERE 
                                      TRIM(nomePublicacao) = TRIM(SUBSTRING(PD.nomePublicacao,1,INSTR(PD.nomePublicacao, ' -')))     
                                  LIMIT 1
                                  ) AS codTipoPublicacao,
                                  P.codTipoPublicacao AS codTipoPublicacaoDigital
                              FROM 
                                  publicacao PD
                              INNER JOIN
                                  publicacao P ON TRIM(P.nomePublicacao) = TRIM(SUBSTRING(PD.nomePublicacao,1,INSTR(PD.nomePublicacao, ' -')))
                                  AND P.codCirculacao IN (1)
                                  AND P.codTipoPublicacao = 2
                                  AND P.codTipoPeriodicidade IN (2)
                              WHERE
                                  PD.codTipoPublicacao = 11
                                  AND PD.codTipoPeriodicidade IN (2)
                                  AND PD.codCirculacao IN (1)
                                  AND P.codCirculacao IN (1)
                                  AND P.status = 'A'                                          
                              ) P ON P.codPublicacaoDigital = CR.codPublicacao                                                                             
                    WHERE
                            " + periodoDestino + @" BETWEEN CONCAT(CR.ano,IF(CR.mes < 10,CONCAT(0,CR.mes),CR.mes)) AND CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal))                            
                            AND CR.codTipoCirculacao = 1
                            AND CR.vendaAvulsaNaoLocalizavel > 0
                    GROUP BY
                            idVeiculo, idRegiao, idEstado, idTipoFormato";

                // The list keeps append order: located print, located digital, non-localizable
                // print, non-localizable digital. None of these queries has ORDER BY, so row order
                // inside each block is up to MySQL.
                List<ListaVeiculosTotalview> geral = new List<ListaVeiculosTotalview>();
                geral.AddRange(connection.Query<ListaVeiculosTotalview>(sqlImpresso));
                geral.AddRange(connection.Query<ListaVeiculosTotalview>(sqlDigital));
                // Non-localizable rows reuse idEstado 1 and idRegiao 0 and differ from located
                // rows by paisUf 'BR-NL' and the 'Não Localizável' descriptions.
                geral.AddRange(connection.Query<ListaVeiculosTotalview>(sqlNaoLocalizavelImpresso));
                geral.AddRange(connection.Query<ListaVeiculosTotalview>(sqlNaoLocalizavelDigital));

                // The rows were fully read while the connection was open, so the list can be
                // returned after the using block disposes it.
                return geral;
            }
        }
    }
}
