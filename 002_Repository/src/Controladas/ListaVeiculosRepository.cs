/*
 * Lists the vehicles whose circulation records cover a requested month, limited to the caller's
 * permitted home states. It runs two MySQL queries through Dapper on one connection and joins
 * their results into a single list. Post turns the requested year and month into a yyyyMM number
 * and an optional IN clause on the publication's home state, and splices both into each query
 * text. The first query reads circulation rows of publications of every type except 11. The second
 * reads rows recorded against type-11 publications and reports them under the type-2 publication
 * matched by name. Both queries use the same column aliases, so every row maps to ListaVeiculos.
 */
using Dapper;
using Entities.Controladas;
using Entities._Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository.Controladas
{
    /// <summary>
    /// Holds no state of its own; each call opens and disposes its own connection.
    /// </summary>
    public class ListaVeiculosRepository
    {
        /// <summary>
        /// Needs filtros.periodo to be set, since it is read outside any guard. A null
        /// filtros.permissao fails inside the try below and is swallowed, so the queries run with
        /// no state clause. The result is a fully filled list, built before the connection is
        /// disposed.
        /// </summary>
        public IEnumerable<ListaVeiculos> Post(Filtros filtros)
        {
            // Both queries below run in turn on this one connection, which is disposed when Post
            // returns.
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Pads single-digit months so the text reads as yyyyMM and compares in calendar
                // order: ano 2000 with mes 4 gives "200004", and mes 11 gives "200011".
                string periodo = (filtros.periodo.mes < 10) ? filtros.periodo.ano + "0" + filtros.periodo.mes : filtros.periodo.ano + "" + filtros.periodo.mes;

                // Stays empty unless a restriction is built, so by default the queries end with no
                // extra condition.
                string estado = string.Empty;
                // Any exception while building the clause is discarded, and the query then runs
                // with no state filter.
                try
                {
                    // "0,0,0" means no state restriction. Only all-digit, non-empty items reach
                    // the IN list; if nothing survives, the clause becomes "IN (NULL)" and matches
                    // no rows.
                    if (filtros.permissao.estados != null && !filtros.permissao.estados.Equals("0,0,0"))
                    {
                        // Example: estados " 35, ,x1,41" splits into "35", "", "x1" and "41". The
                        // empty item and the non-digit item are dropped, which gives "AND
                        // P.codUfSede IN (35,41)".
                        estado = "AND P.codUfSede IN (" + string.Join(",", filtros.permissao.estados.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0 && s.All(char.IsDigit)).DefaultIfEmpty("NULL")) + ")";
                    }
                }
                catch { }                

                // Each row is one circulation_revista record whose span from ano/mes to
                // anoFinal/mesFinal contains the requested month. Both ends of the span are padded
                // to yyyyMM the same way periodo is. Every join is inner, so a record with no
                // matching type, sale type, periodicity, home state, region, home city or reported
                // state row is dropped. Types 5 to 8 get " - Extraordinária" added to the name.
                // idCidadeSede packs two codes into one, for example state 35 and city 1234 give
                // 3501234. A type-2 publication with codCirculacao 11 is labelled format 2
                // "Digital", and any other is labelled format 1 "Impresso".
                string queryRevista = @"SELECT SQL_CACHE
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
                            " + periodo + @" BETWEEN CONCAT(CR.ano,IF(CR.mes < 10,CONCAT(0,CR.mes),CR.mes)) AND CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal))
                            AND P.codCirculacao IN (2,3,5,6,9,10,11)
                            AND P.codTipoPublicacao NOT IN (11)
                            " + estado;

                // Takes circulation rows recorded against type-11 publications and reports each
                // one under an active type-2 publication. The match is by trimmed name: the
                // type-11 name is cut just before its first " -", so "Foo - Digital" matches
                // "Foo". A name with no " -" cuts to an empty string, because INSTR returns 0.
                // Since the match is by name, one type-11 row can give one row per matching type-2
                // publication. The home state and city, and so the state filter, come from the
                // matched type-2 publication. idTipoEdicao is the lowest publication type sharing
                // the cut name in the type-11 row's home state. That value drives the type
                // description join and the " - Extraordinária" rule, and the format is always 2
                // "Digital".
                string queryDigital = @"SELECT SQL_CACHE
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
                                  TRIM(SUBSTRING(PD.nomePublicacao,1,INSTR(PD.nomePublicacao, ' -'))) AS nomePublicacao,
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
                            " + periodo + @" BETWEEN CONCAT(CR.ano,IF(CR.mes < 10,CONCAT(0,CR.mes),CR.mes)) AND CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal))
                            " + estado;

                // Rows are not deduplicated, so the same idVeiculo can appear once from each
                // query.
                List<ListaVeiculos> ret = new List<ListaVeiculos>();                
                // Rows from the first query come first in the list.
                ret.AddRange(connection.Query<ListaVeiculos>(queryRevista));
                ret.AddRange(connection.Query<ListaVeiculos>(queryDigital));

                // The list is fully read, so the caller can enumerate it after the connection has
                // been disposed.
                return ret;
            }
        }
    }
}
