/*
 * Returns monthly sale totals per title, format and sale type over an inclusive range of months,
 * for print and digital editions. Post turns both periods into six-digit year-month strings and
 * builds an optional title filter and an optional home-state filter from the permission string. It
 * inserts all three into two queries run on one MySQL connection. Print rows come first in the
 * result, then digital rows; the averages are computed inside SQL, and no row is changed
 * afterwards.
 */
using Entities.Jornais;
using Entities._Shared;
using Dapper;
using System.Linq;
using System.Collections.Generic;
using System;

namespace Repository.Jornais
{
    public class DetalhesVendaRepository
    {

        /// <summary>
        /// filtros, filtros.periodo and filtros.periodoAnterior must be non-null, since they are
        /// read outside the try block and a null there throws before any query runs.
        /// periodoAnterior is the lower bound of the month range and periodo the upper bound.
        /// </summary>
        public IEnumerable<DetalhesVenda> Post(Filtros filtros)
        {
            using (var conn = BaseRepository.ConnectionMySQL())
            {
                string queryPublicacao = string.Empty;

                // A null or empty list keeps every title. Otherwise ids 10 and 20 become "AND
                // P.codPublicacao IN (10,20)". In the digital query P is the derived table, so the
                // ids select print title codes.
                if (filtros.idsVeiculos != null && filtros.idsVeiculos.Count() > 0)
                {
                    queryPublicacao = "AND P.codPublicacao IN (" + string.Join(",", filtros.idsVeiculos.ToArray()) + ")";
                }
                
                // Pads the month to two digits so the bound reads as year followed by month: month
                // 3 becomes "03" after the year, and month 11 is appended as is. The WHERE clauses
                // build the same six-digit form from CJ.ano and CJ.mes. BETWEEN includes both
                // bounds, so a lower bound later than the upper one matches no rows.
                string periodoAno = filtros.periodo.mes < 10 ?  filtros.periodo.ano + "0" + filtros.periodo.mes : filtros.periodo.ano + "" + filtros.periodo.mes;
                string periodoAnteriorAno = filtros.periodoAnterior.mes < 10 ?  filtros.periodoAnterior.ano + "0" + filtros.periodoAnterior.mes : filtros.periodoAnterior.ano + "" + filtros.periodoAnterior.mes;
                
                // Stays empty, meaning no state restriction, when estados is null, equals exactly
                // "0,0,0", or reading it throws.
                string filtroPermissaoEstado = string.Empty;
                 
                // Any exception inside, for example from a null filtros.permissao, is discarded,
                // and the queries then run without a state filter.
                try{
                    // Only the exact text "0,0,0" skips the filter. "0, 0, 0" goes through parsing
                    // and becomes "AND P.codUfSede IN (0,0,0)".
                    if(filtros.permissao.estados != null && !filtros.permissao.estados.Equals("0,0,0")){
                        // Receives only TryParse's output. The parsed value is not used, because
                        // the entries that are kept are the trimmed original text.
                        int codEstado;
                        // Splits on commas, trims each entry and keeps those that parse as int, so
                        // " 35, x,41" gives "35,41". Entries that fail to parse are dropped before
                        // the SQL text is built.
                        string estadosValidos = string.Join(",", filtros.permissao.estados.Split(',')
                            .Select(e => e.Trim())
                            .Where(e => int.TryParse(e, out codEstado)));
                        // When no entry parses, as with an empty string or "a,b", the list becomes
                        // NULL. IN (NULL) is never true in SQL, so both queries return no rows
                        // instead of all rows.
                        if (estadosValidos.Length == 0)
                        {
                            estadosValidos = "NULL";
                        }
                        // Appended to both queries. In the print query P is the publication table,
                        // so the filter tests the title's own home state.
                        filtroPermissaoEstado = $@"AND P.codUfSede IN ({estadosValidos})";
                    }
                }
                catch{
                }
               
                // Print query grouped by month, title, format and sale type. Only circulation types 1 and 2, and movement
                // types 1 to 5, are counted. The averages divide summed sales by the weekday
                // counts held for the title and month.
                string sql = $@"SELECT SQL_CACHE
                            STR_TO_DATE(CONCAT(CJ.ano,'-',CJ.mes,'-',1), '%Y-%c-%e') AS periodo,
                            P.codPublicacao AS idVeiculo,
                            CASE 
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            1 AS idTipoFormato,
                            'Impresso' AS descricaoTipoFormato, 
                            CJ.codTipoCirculacao AS idTipoVenda,
                            TC.descricaoTipoCirculacao AS descricaoTipoVenda,
                            SUM(CJ.domingo) AS domingo,
                            SUM(CJ.segunda) AS segunda,
                            SUM(CJ.terca) AS terca,
                            SUM(CJ.quarta) AS quarta,
                            SUM(CJ.quinta) AS quinta,
                            SUM(CJ.sexta) AS sexta,
                            SUM(CJ.sabado) AS sabado,
                            (SUM(CJ.segunda) + SUM(CJ.terca) + SUM(CJ.quarta) + SUM(CJ.quinta) + SUM(CJ.sexta) + SUM(CJ.sabado)) / (CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS mediaSegSab,
                            (SUM(CJ.segunda) + SUM(CJ.terca) + SUM(CJ.quarta) + SUM(CJ.quinta) + SUM(CJ.sexta) + SUM(CJ.sabado) + SUM(CJ.domingo)) / (CJDS.domingo + CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS mediaSegDom
                    FROM 
                            circulacao_jornal CJ
                    INNER JOIN
                            publicacao P ON P.codPublicacao = CJ.codPublicacao 
                    INNER JOIN
                            tipo_circulacao TC ON TC.codTipoCirculacao = CJ.codTipoCirculacao
                    INNER JOIN
                            circulacao_jornal_dias_da_semana CJDS ON CJDS.codPublicacao = CJ.codPublicacao AND CJDS.mes = CJ.mes AND CJDS.ano = CJ.ano                            
                    WHERE
                            CONCAT(CJ.ano,IF(CJ.mes < 10,CONCAT(0,CJ.mes),CJ.mes)) BETWEEN {periodoAnteriorAno} AND {periodoAno}
                            {queryPublicacao}
                            AND CJ.codTipoCirculacao IN (1,2)
                            AND CJ.codTipoMovimento IN (1,2,3,4,5)
                            AND P.codCirculacao = 4
                            AND P.codTipoPublicacao NOT IN (11)
                            AND P.codPublicacao NOT IN (942) 
                            {filtroPermissaoEstado}
                    GROUP BY
                          periodo, idVeiculo, idTipoFormato, idTipoVenda";

                // Digital query. It is grouped per title as well. Movement
                // type 6 is also included. Titles are matched to print titles by name, as in
                // DetalhesRegiaoRepository. The state filter applies to the print title's home
                // state.
                string subsql = $@" SELECT SQL_CACHE
                            STR_TO_DATE(CONCAT(CJ.ano,'-',CJ.mes,'-',1), '%Y-%c-%e') AS periodo,
                            P.codPublicacao AS idVeiculo,
                            CASE 
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            2 AS idTipoFormato,
                            'Digital' AS descricaoTipoFormato,       
                            CJ.codTipoCirculacao AS idTipoVenda,
                            TC.descricaoTipoCirculacao AS descricaoTipoVenda,
                            SUM(CJ.domingo) AS domingo,
                            SUM(CJ.segunda) AS segunda,
                            SUM(CJ.terca) AS terca,
                            SUM(CJ.quarta) AS quarta,
                            SUM(CJ.quinta) AS quinta,
                            SUM(CJ.sexta) AS sexta,
                            SUM(CJ.sabado) AS sabado,
                            (SUM(CJ.segunda) + SUM(CJ.terca) + SUM(CJ.quarta) + SUM(CJ.quinta) + SUM(CJ.sexta) + SUM(CJ.sabado)) / (CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS mediaSegSab,
                            (SUM(CJ.segunda) + SUM(CJ.terca) + SUM(CJ.quarta) + SUM(CJ.quinta) + SUM(CJ.sexta) + SUM(CJ.sabado) + SUM(CJ.domingo)) / (CJDS.domingo + CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS mediaSegDom
                    FROM 
                            circulacao_jornal CJ
                    INNER JOIN
                            (
                                SELECT 
                                    PD.codPublicacao AS codPublicacaoDigital,
                                    P.codPublicacao, 
                                    TRIM(SUBSTRING(PD.nomePublicacao,1,INSTR(PD.nomePublicacao, ' -'))) AS nomePublicacao,
                                    (SELECT 
                                        codTipoPublicacao
                                    FROM 
                                        publicacao 
                                    WHERE 
                                        TRIM(nomePublicacao) = TRIM(SUBSTRING(PD.nomePublicacao,1,INSTR(PD.nomePublicacao, ' -')))     
                                    LIMIT 1
                                    ) AS codTipoPublicacao,
                                    P.codTipoPublicacao AS codTipoPublicacaoDigital, 
                                    P.codUfSede,
                                    P.codCidadeSede
                                FROM 
                                    publicacao PD
                                INNER JOIN
                                    publicacao P ON TRIM(P.nomePublicacao) = TRIM(SUBSTRING(PD.nomePublicacao,1,INSTR(PD.nomePublicacao, ' -')))
                                    AND P.codCirculacao = 4
                                    AND P.codTipoPublicacao = 1
                                WHERE
                                    PD.codTipoPublicacao = 11
                                    AND PD.codCirculacao = 4
                                    AND P.codCirculacao = 4
                                    AND P.status = 'A'
                                    AND P.codPublicacao NOT IN (942)
                                ) P ON P.codPublicacaoDigital = CJ.codPublicacao
                    INNER JOIN
                            tipo_circulacao TC ON TC.codTipoCirculacao = CJ.codTipoCirculacao                    
                    INNER JOIN
                            circulacao_jornal_dias_da_semana CJDS ON CJDS.codPublicacao = CJ.codPublicacao AND CJDS.mes = CJ.mes AND CJDS.ano = CJ.ano                            
                    WHERE 
                          CONCAT(CJ.ano,IF(CJ.mes < 10,CONCAT(0,CJ.mes),CJ.mes)) BETWEEN {periodoAnteriorAno} AND {periodoAno}
                          {queryPublicacao}
                          AND CJ.codTipoMovimento IN (1,2,3,4,5,6)
                          AND CJ.codTipoCirculacao IN (1,2)
                          {filtroPermissaoEstado}
                    GROUP BY
                          periodo, idVeiculo, idTipoFormato, idTipoVenda";
                
                // Unlike DetalhesRegiaoRepository, the rows are returned as read. Dapper maps each
                // result column to the DetalhesVenda member of the same name.
                List<DetalhesVenda> detalhesVenda = new List<DetalhesVenda>();

                detalhesVenda.AddRange(conn.Query<DetalhesVenda>(sql));
                // Digital rows follow the print rows, and neither query has an ORDER BY, so
                // callers should not rely on month or title order.
                detalhesVenda.AddRange(conn.Query<DetalhesVenda>(subsql));

                // Returns an empty list, not null, when neither query matches.
                return detalhesVenda;
            }
        }
    }
}
