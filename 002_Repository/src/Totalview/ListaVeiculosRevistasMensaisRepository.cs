/*
 * Collects, for one requested month, per-state summed circulation for publications with
 * periodicity codes 3 or 4, plus sales recorded without a location. Post formats the filter's year
 * and month as a yyyymm number and embeds it in four SQL texts. It runs them in turn on one Dapper
 * connection and concatenates print, digital, non-localizable print and non-localizable digital
 * rows in that order. Digital rows come from type-11 publications paired by name with a type-2
 * partner and are reported under the partner's code. The non-localizable queries skip the
 * geography tables and use fixed region and state values.
 */
using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;

namespace Repository.Totalview
{
    /// <summary>
    /// Has no fields or shared state, so every Post call builds its own queries and connection.
    /// </summary>
    public class ListaVeiculosRevistasMensaisRepository
    {
        /// <summary>
        /// Uses only filtros.periodo and returns a list that is empty when none of the four queries
        /// match. Rows are concatenated, never merged. The same idVeiculo can therefore show up in
        /// located rows, non-localizable rows and both formats, and callers that want one total per
        /// publication must add the rows up themselves.
        /// </summary>
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            // Disposed when the block ends. The list survives because Dapper's default buffered
            // Query has already read each result set fully into memory.
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {

                // Pads months below 10 with a leading zero: ano 4321 with mes 9 gives "432109",
                // and mes 10 gives "432110". That keeps the six-digit value comparable with the
                // padded start and end months built in SQL. Unpadded, month 9 would give "43219",
                // which lies outside 432101 to 432112. The text is inserted unquoted, so MySQL
                // treats it as a number.
                string periodoDestino = filtros.periodo.mes < 10 ? filtros.periodo.ano.ToString() + "0" + filtros.periodo.mes.ToString() : filtros.periodo.ano.ToString() + filtros.periodo.mes.ToString();

                // Sums qtdeCirculacao per publication, region, state and format. It only includes
                // publications with circulation code 1 or 11 and periodicity 3 or 4, and leaves
                // out type 11, which the digital queries cover. A type-2 publication with
                // circulation code 11 is labelled format 2 Digital; a code-1 publication is always
                // format 1 Impresso. Type codes 5 to 8 get ' - Extraordinária' appended. The inner
                // joins to geo_uf_cods and geo_regions drop any row whose state or region is
                // missing there.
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
                            AND P.codTipoPeriodicidade IN (3,4)
                    GROUP BY
                            idVeiculo, idRegiao, idEstado, idTipoFormato";

                // Covers type-11 publications with circulation code 1 and periodicity 3 or 4. Each
                // one is paired with an active type-2 publication of the same periodicity and code
                // whose trimmed name equals the type-11 name cut before the first ' -', so 'Abc -
                // Xyz' pairs with 'Abc'. The partner's code becomes idVeiculo, and the format is
                // fixed at 2 Digital. The Extraordinária check reads its type code from one
                // publication row found by that name through LIMIT 1.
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
                                  AND P.codTipoPeriodicidade IN (3,4)
                              WHERE
                                  PD.codTipoPublicacao = 11
                                  AND PD.codTipoPeriodicidade IN (3,4)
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

                // Reads circulacao_revista_complementar instead of circulacao_revista and sums
                // vendaAvulsaNaoLocalizavel. It keeps only rows with codTipoCirculacao 1 and a
                // positive value, for publications with circulation code 11 and periodicity 3 or
                // 4. There is no publication-type filter, so a type-2 publication here comes out
                // as format 2 Digital and others as format 1 Impresso. With no geography join,
                // every row gets idRegiao 0, idEstado 1 and uppercase 'BR-NL', giving at most one
                // row per publication and format.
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
                            AND P.codTipoPeriodicidade IN (3,4)
                            AND CR.codTipoCirculacao = 1
                            AND CR.vendaAvulsaNaoLocalizavel > 0
                    GROUP BY
                            idVeiculo, idRegiao, idEstado, idTipoFormato";

                // Uses the same name-based pairing as sqlDigital, with circulation code 1 and
                // periodicity 3 or 4. It sums the complementary table's vendaAvulsaNaoLocalizavel,
                // filtered by codTipoCirculacao 1 and a positive value. Region, state and paisUf
                // are the same fixed values as the non-localizable print query, and the format is
                // always 2. A type-11 publication with several same-named partners adds its sales
                // to each partner.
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
                                  AND P.codTipoPeriodicidade IN (3,4)
                              WHERE
                                  PD.codTipoPublicacao = 11
                                  AND PD.codTipoPeriodicidade IN (3,4)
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

                // Append order decides the list order: located print, located digital,
                // non-localizable print, non-localizable digital. No query sorts its rows, so
                // order within each block is whatever MySQL returns.
                List<ListaVeiculosTotalview> geral = new List<ListaVeiculosTotalview>();
                geral.AddRange(connection.Query<ListaVeiculosTotalview>(sqlImpresso));
                geral.AddRange(connection.Query<ListaVeiculosTotalview>(sqlDigital));
                // Non-localizable rows carry idEstado 1 and idRegiao 0, so consumers have to tell
                // them apart by paisUf 'BR-NL' or the 'Não Localizável' descriptions.
                geral.AddRange(connection.Query<ListaVeiculosTotalview>(sqlNaoLocalizavelImpresso));
                geral.AddRange(connection.Query<ListaVeiculosTotalview>(sqlNaoLocalizavelDigital));

                // All four result sets are already in memory, so returning after the using block
                // has closed the connection is fine.
                return geral;
            }
        }
    }
}
