/*
 * Builds, for one requested month, a per-state list of publications with their summed circulation
 * from MySQL, split into print and digital format. Post turns the filter's year and month into a
 * yyyymm number, pastes it into two SQL texts and runs them one after the other through Dapper on
 * a single connection. Print-side rows are appended first, digital-side rows second. Digital rows
 * come from type-11 publications: each is paired by name with a type-2 publication, and its
 * circulation is reported under that partner's code.
 */
using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;

namespace Repository.Totalview
{
    /// <summary>
    /// Holds no fields, so each Post call is independent and opens its own connection.
    /// </summary>
    public class ListaVeiculosControladasRepository
    {
        /// <summary>
        /// Reads only filtros.periodo (ano and mes) and returns a list that is empty when neither
        /// query matches. Rows from the two queries are never merged, so the same idVeiculo, state
        /// and format 2 can appear once from each query. The first query also labels type-2
        /// publications with circulation code 11 as Digital.
        /// </summary>
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            // The using block disposes the connection at the end. The returned list stays usable
            // because Dapper's Query buffers every row by default before it returns.
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {

                // Zero-pads single-digit months so months 1 to 12 always give two digits: ano 1234
                // with mes 5 gives "123405", and mes 11 gives "123411". Without the pad, month 5
                // would give "12345", which no longer falls between "123401" and "123412". The
                // value is inserted unquoted, so MySQL reads it as a number and compares it
                // numerically with the CONCAT text.
                string periodoDestino = filtros.periodo.mes < 10 ? filtros.periodo.ano.ToString() + "0" + filtros.periodo.mes.ToString() : filtros.periodo.ano.ToString() + filtros.periodo.mes.ToString();

                // Sums qtdeCirculacao per publication, region, state and format. It keeps rows
                // whose start-to-end year/month range, rebuilt with the same zero-padding,
                // contains periodoDestino, with both ends included. Type codes 5 to 8 get ' -
                // Extraordinária' appended to the name. Type 2 with circulation code 11 becomes
                // format 2 Digital; anything else becomes format 1 Impresso. The inner joins drop
                // rows whose state has no geo_uf_cods or geo_regions entry. paisUf is lowercased,
                // so uf XX becomes br-xx. Type 11 is excluded here and covered by the next query.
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
                            AND P.codCirculacao IN (2,3,5,6,9,10,11)
                            AND P.codTipoPublicacao NOT IN (11)
                    GROUP BY
                            idVeiculo, idRegiao, idEstado, idTipoFormato";

                // The derived table cuts each type-11 name at the first ' -': INSTR finds the
                // space, SUBSTRING keeps up to it and TRIM drops it, so 'Abc - Xyz' gives 'Abc'.
                // It then joins active type-2 publications whose trimmed name equals that text.
                // idVeiculo is the partner's code. The Extraordinária check uses a type code taken
                // from one publication row with that name through LIMIT 1. A type-11 publication
                // that matches several partners counts toward each of them.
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
                                  AND P.codCirculacao IN (2,3,5,6,9,10,11)
                                  AND P.codTipoPublicacao = 2
                              WHERE
                                  PD.codTipoPublicacao = 11
                                  AND PD.codCirculacao IN (2,3,5,6,9,10,11)
                                  AND P.codCirculacao IN (2,3,5,6,9,10,11)
                                  AND P.status = 'A'                                       
                              ) P ON P.codPublicacaoDigital = CR.codPublicacao                                                   
                    INNER JOIN
                            geo_uf_cods GUC ON GUC.cod_uf = CR.codEstado
                    INNER JOIN
                            geo_regions GR ON GR.cod_region = GUC.cod_region        
                    WHERE
                            " + periodoDestino + @" BETWEEN CONCAT(CR.ano,IF(CR.mes < 10,CONCAT(0,CR.mes),CR.mes)) AND CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal))                            
                    GROUP BY
                            idVeiculo, idRegiao, idEstado, idTipoFormato
                    ORDER BY
                            idVeiculo, idRegiao, idEstado, idTipoFormato;";

                // Print rows come first and digital rows follow. ORDER BY in the digital query
                // sorts only its own block, not the combined list.
                List<ListaVeiculosTotalview> geral = new List<ListaVeiculosTotalview>();
                // Both queries run in turn on the same connection, which Dapper opens as needed.
                geral.AddRange(connection.Query<ListaVeiculosTotalview>(sqlImpresso));
                geral.AddRange(connection.Query<ListaVeiculosTotalview>(sqlDigital));

                return geral;
            }
        }
    }
}
