/*
 * Builds the Totalview magazine vehicle list for one month by running four MySQL queries in turn
 * on one connection and concatenating their rows. Two queries place circulation by state and
 * region. The other two put loose sales that cannot be located into a fixed bucket of region 0,
 * state 1 and 'BR-NL'. In each pair, one query reads publications directly, while the other
 * credits type-11 digital editions to a type-2 publication matched by name, always as format 2.
 * All four select a circulation row when the requested month lies between its start and end
 * periods, both ends included.
 */
using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;

namespace Repository.Totalview
{
    public class ListaVeiculosRevistasDemaisRepository
    {
        /// <summary>
        /// Only periodo.mes and periodo.ano of the filters are read, and a new list is built on
        /// each call.
        /// </summary>
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            // All four queries share this connection and run one after another. An exception in
            // any of them propagates, and no partial list is returned.
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Builds the year followed by a two-digit month: mes 7 appends "07" and mes 11
                // appends "11". The SQL pads CR.mes and mesFinal the same way, so both sides of
                // BETWEEN have the same width and months order correctly. The value is written
                // into the SQL text rather than passed as a parameter.
                var monthNumber = filtros.periodo.mes < 10 
                    ? filtros.periodo.ano.ToString() + '0' + filtros.periodo.mes.ToString() 
                    : filtros.periodo.ano.ToString() + filtros.periodo.mes.ToString();

                // Located circulation for circulation codes 1 and 11, excluding type 11 and
                // periodicity codes 1 to 4, with qtdeCirculacao summed per publication, region,
                // state and format. Format is 2 'Digital' only when the type is 2 and the
                // circulation code is 11; otherwise it is 1 'Impresso'. Types 5 to 8 get ' -
                // Extraordinária' appended to the name.
                var sqlPrincipal = $@"SELECT SQL_CACHE                            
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
                            { monthNumber } BETWEEN CONCAT(CR.ano,IF(CR.mes < 10,CONCAT(0,CR.mes),CR.mes)) AND CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal))
                            AND P.codCirculacao IN (1,11)
                            AND P.codTipoPublicacao NOT IN (11)
                            AND P.codTipoPeriodicidade NOT IN (1,2,3,4)
                    GROUP BY
                            idVeiculo, idRegiao, idEstado, idTipoFormato";

                //Digital Revista
                var sqlDigital = $@"SELECT SQL_CACHE                        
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
                                  AND P.codTipoPeriodicidade NOT IN (1,2,3,4)
                              WHERE
                                  PD.codTipoPublicacao = 11
                                  AND PD.codTipoPeriodicidade NOT IN (1,2,3,4)
                                  AND PD.codCirculacao IN (1)
                                  AND P.codCirculacao IN (1)
                                  AND P.status = 'A'                                          
                              ) P ON P.codPublicacaoDigital = CR.codPublicacao                                                   
                    INNER JOIN
                            geo_uf_cods GUC ON GUC.cod_uf = CR.codEstado
                    INNER JOIN
                            geo_regions GR ON GR.cod_region = GUC.cod_region        
                    WHERE
                            {monthNumber} BETWEEN CONCAT(CR.ano,IF(CR.mes < 10,CONCAT(0,CR.mes),CR.mes)) AND CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal))                            
                    GROUP BY
                            idVeiculo, idRegiao, idEstado, idTipoFormato";

                // Not-localizable loose sales from circulacao_revista_complementar, limited to
                // circulation code 11, codTipoCirculacao 1 and a positive
                // vendaAvulsaNaoLocalizavel. With no state to join, region, state and paisUf are
                // constants, so grouping gives one row per publication and format. 'BR-NL' stays
                // uppercase, unlike the lowercased codes of the located queries.
                var sqlNaoLocalizavel = $@"SELECT SQL_CACHE                                                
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
                            {monthNumber} BETWEEN CONCAT(CR.ano,IF(CR.mes < 10,CONCAT(0,CR.mes),CR.mes)) AND CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal))                            
                            AND P.codCirculacao IN (11)
                            AND P.codTipoPeriodicidade NOT IN (1,2,3,4)
                            AND CR.codTipoCirculacao = 1
                            AND CR.vendaAvulsaNaoLocalizavel > 0
                    GROUP BY
                            idVeiculo, idRegiao, idEstado, idTipoFormato";

                // Not-localizable loose sales of digital editions, credited through the same
                // name-matching derived table as sqlDigital. So idVeiculo is the matched type-2
                // publication's code, and the format is always 2 'Digital'. As in
                // sqlNaoLocalizavel, only complementary rows with codTipoCirculacao 1 and a
                // positive vendaAvulsaNaoLocalizavel are summed.
                var sqlRevistaCircComplementarDigital = $@"SELECT SQL_CACHE                                                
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
                                  AND P.codTipoPeriodicidade NOT IN (1,2,3,4)
                              WHERE
                                  PD.codTipoPublicacao = 11
                                  AND PD.codTipoPeriodicidade NOT IN (1,2,3,4)
                                  AND PD.codCirculacao IN (1)
                                  AND P.codCirculacao IN (1)
                                  AND P.status = 'A'                                          
                              ) P ON P.codPublicacaoDigital = CR.codPublicacao                                                                              
                    WHERE
                            {monthNumber} BETWEEN CONCAT(CR.ano,IF(CR.mes < 10,CONCAT(0,CR.mes),CR.mes)) AND CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal))                            
                            AND CR.codTipoCirculacao = 1
                            AND CR.vendaAvulsaNaoLocalizavel > 0
                    GROUP BY
                            idVeiculo, idRegiao, idEstado, idTipoFormato";

                // Rows are appended in query order and never merged, so one idVeiculo can appear
                // several times. For example, it can come as format 1 from sqlPrincipal and as
                // format 2 from sqlDigital.
                List<ListaVeiculosTotalview> retorno = new List<ListaVeiculosTotalview>();
                // No parameter object is passed because monthNumber is already part of each
                // query's text.
                retorno.AddRange(connection.Query<ListaVeiculosTotalview>(sqlPrincipal));
                // sqlDigital pairs each type-11, circulation-1 edition with a type-2,
                // circulation-1 publication of status 'A' whose trimmed name equals the digital
                // name cut at its first ' -'; for example, "Abc - Digital" gives "Abc".
                // Circulation rows of the digital code are then reported under the matched
                // publication's code and that name prefix. A digital edition matching several such
                // publications is counted once under each. The type deciding the ' -
                // Extraordinária' suffix comes from the first publication found with the prefix
                // name, picked by LIMIT 1 without ORDER BY.
                retorno.AddRange(connection.Query<ListaVeiculosTotalview>(sqlDigital));
                retorno.AddRange(connection.Query<ListaVeiculosTotalview>(sqlNaoLocalizavel));
                retorno.AddRange(connection.Query<ListaVeiculosTotalview>(sqlRevistaCircComplementarDigital));
                return retorno;
            }

        }
    }
}
