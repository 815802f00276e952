/*
 * Produces circulation for one month per title, state and capital versus non-capital area, for
 * print and digital editions, and splits consolidated figures into single-copy and subscription
 * shares. Post runs a print query and a digital query on one MySQL connection and collects their
 * rows in one list. It then walks that list, and for each row calcMetrica scales a sale-type value
 * by its share of a consolidated total. calcMetricaTotal builds that total by adding the row with
 * the same title, format and state but the other capital flag. calcMediaSegDom and calcMediaSegSab
 * convert between Monday–Saturday and Monday–Sunday averages using the month's weekday counts.
 */
using Entities.Jornais;
using Entities._Shared;
using Dapper;
using System.Linq;
using System.Collections.Generic;
using System;

namespace Repository.Jornais
{
    public class DetalhesRegiaoRepository
    {
        /// <summary>
        /// Metric selectors passed to calcMetrica and calcMetricaTotal: Sunday, Monday to Saturday,
        /// and Monday to Sunday. calcMetricaTotal compares them with the string == operator, which
        /// compares contents, so any equal string selects the same branch.
        /// </summary>
        public const string DOMINGO = "D";
        public const string SEGSAB = "SS";
        public const string SEGDOM = "SD";

        /// <summary>
        /// Needs filtros.periodo to be set, since its mes and ano are written straight into both
        /// queries. Returns a new list with one entry per query row, print rows first and digital
        /// rows after, so no rows from either query gives an empty list.
        /// </summary>
        public IEnumerable<DetalhesRegiao> Post(Filtros filtros)
        {
            using (var conn = BaseRepository.ConnectionMySQL())
            {
                string queryPublicacao = string.Empty;

                // A null or empty idsVeiculos leaves the filter empty, and every title is
                // returned. Otherwise the ids are joined into SQL text, so ids 10 and 20 give "AND
                // P.codPublicacao IN (10,20)". In the digital query P is the derived table, so the
                // ids are matched against the print title's code.
                if (filtros.idsVeiculos != null && filtros.idsVeiculos.Count() > 0)
                {
                    queryPublicacao = "AND P.codPublicacao IN (" + string.Join(",", filtros.idsVeiculos.ToArray()) + ")";
                }

                // Print rows, format 1. qtdeDias and qtdeDiasSegDom both count every weekday of
                // the month from circulacao_jornal_dias_da_semana, while qtdeDiasSegSab leaves out
                // Sundays, so their difference is the Sunday count the average helpers use. Types
                // 5 to 8 get " - Extraordinária" appended to the name, and capital is 1 where
                // metropolitana is 'S'. Type 11 publications are left to the digital query.
                string sql = string.Format(@" SELECT SQL_CACHE
                            P.codPublicacao AS idVeiculo, 
                            CASE 
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            P.codTipoPublicacao AS idTipoEdicao,
                            TP.descricaoCodTipoPublicacao AS descricaoTipoEdicao, 
                            1 AS idTipoFormato,       
                            'Impresso' AS descricaoTipoFormato,
                            (CJDS.domingo + CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS qtdeDias,
                            (CJDS.domingo + CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS qtdeDiasSegDom,
                            (CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS qtdeDiasSegSab,
                            GUC.cod_region AS idRegiao,
                            region AS descricaoRegiao,
                            CJRAA.codEstado AS idEstado,
                            estado AS descricaoEstado,
                            LOWER(CONCAT('BR-',uf)) AS paisUf,
                            IF(metropolitana = 'S',1,0) AS capital,
                            CJR.domingo AS domingo,
                            CJR.segDom AS segDom,
                            CJRAA.domingoAvulsa AS domingoAvulsa,
                            CJRAA.segSabAvulsa AS segSabAvulsa,
                            CJRAA.domingoAssinatura AS domingoAssinatura,
                            CJRAA.segSabAssinatura AS segSabAssinatura
                    FROM 
                            circulacao_jornal_regional_avulsa_assinatura CJRAA
                    INNER JOIN
                            circulacao_jornal_regional CJR ON CJR.codPublicacao = CJRAA.codPublicacao AND CJR.codEstado = CJRAA.codEstado AND CJR.mes = CJRAA.mes AND CJR.ano = CJRAA.ano 
                    INNER JOIN
                            publicacao P ON P.codPublicacao = CJRAA.codPublicacao 
                    INNER JOIN
                            tipo_publicacao TP ON TP.codTipoPublicacao = P.codTipoPublicacao
                    INNER JOIN
                            geo_uf_cods GUC ON GUC.cod_uf = CJRAA.codEstado
                    INNER JOIN
                            geo_regions GR ON GR.cod_region = GUC.cod_region
                    INNER JOIN
                            circulacao_jornal_dias_da_semana CJDS ON CJDS.codPublicacao = CJRAA.codPublicacao AND CJDS.mes = CJRAA.mes AND CJDS.ano = CJRAA.ano        
                    WHERE
                            CJRAA.mes = {0}
                            AND CJRAA.ano = {1}
                            AND P.codCirculacao = 4
                            AND P.codTipoPublicacao NOT IN (11)
                            AND P.codPublicacao NOT IN (942)
                            {2}
                    GROUP BY
                          idVeiculo, idTipoEdicao, idTipoFormato, idEstado, idRegiao, capital", filtros.periodo.mes, filtros.periodo.ano, queryPublicacao);

                string subsql = "";

                // Digital rows, format 2. The derived table pairs each type 11 publication with an
                // active type 1 title whose trimmed name equals the text before the first " -" in
                // the digital name. For example, "Diario Y - Digital" has " -" at position 9, so
                // characters 1 to 9 give "Diario Y " and, once trimmed, "Diario Y". Circulation
                // and weekday counts are read through the digital code. The edition type comes
                // from whichever same-named publication the scalar subquery returns first. A name
                // without " -" gives an empty prefix.
                subsql += $@" SELECT SQL_CACHE
                            P.codPublicacao AS idVeiculo, 
                            CASE 
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            P.codTipoPublicacao AS idTipoEdicao,
                            TP.descricaoCodTipoPublicacao AS descricaoTipoEdicao, 
                            2 AS idTipoFormato,
                            'Digital' AS descricaoTipoFormato,
                            (CJDS.domingo + CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS qtdeDias,
                            (CJDS.domingo + CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS qtdeDiasSegDom,
                            (CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS qtdeDiasSegSab,
                            GUC.cod_region AS idRegiao,
                            region AS descricaoRegiao,
                            CJRAA.codEstado AS idEstado,
                            estado AS descricaoEstado,
                            LOWER(CONCAT('BR-',uf)) AS paisUf,
                            IF(metropolitana = 'S',1,0) AS capital,
                            CJR.domingo AS domingo,
                            CJR.segDom AS segDom,
                            CJRAA.domingoAvulsa AS domingoAvulsa,
                            CJRAA.segSabAvulsa AS segSabAvulsa,
                            CJRAA.domingoAssinatura AS domingoAssinatura,
                            CJRAA.segSabAssinatura AS segSabAssinatura
                    FROM 
                            circulacao_jornal_regional_avulsa_assinatura CJRAA
                    INNER JOIN
                            circulacao_jornal_regional CJR ON CJR.codPublicacao = CJRAA.codPublicacao AND CJR.codEstado = CJRAA.codEstado AND CJR.mes = CJRAA.mes AND CJR.ano = CJRAA.ano 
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
                                ) P ON P.codPublicacaoDigital = CJRAA.codPublicacao
                    INNER JOIN
                            tipo_publicacao TP ON TP.codTipoPublicacao = P.codTipoPublicacao
                    INNER JOIN
                            geo_uf_cods GUC ON GUC.cod_uf = CJRAA.codEstado
                    INNER JOIN
                            geo_regions GR ON GR.cod_region = GUC.cod_region
                    INNER JOIN
                            circulacao_jornal_dias_da_semana CJDS ON CJDS.codPublicacao = CJRAA.codPublicacao AND CJDS.mes = CJRAA.mes AND CJDS.ano = CJRAA.ano                
                    WHERE 
                          CJRAA.mes = {filtros.periodo.mes}
                          AND CJRAA.ano = {filtros.periodo.ano}
                          {queryPublicacao}   
                    GROUP BY                                                  
                          idVeiculo, idTipoEdicao, idTipoFormato, idEstado, idRegiao, capital";

                // Results go into new objects so that detalhesRegiao keeps the values as queried.
                // calcMetrica searches that list for the opposite-capital row, and changing rows
                // in place would let later lookups read figures that were already rescaled.
                List<DetalhesRegiao> detalhesSemRestricao = new List<DetalhesRegiao>();
                List<DetalhesRegiao> detalhesRegiao = conn.Query<DetalhesRegiao>(sql).ToList();
                // Digital rows are appended after print rows. Because calcMetricaTotal also
                // matches on idTipoFormato, a print row is never paired with a digital row.
                detalhesRegiao.AddRange(conn.Query<DetalhesRegiao>(subsql).ToList());

                foreach (DetalhesRegiao detalhe in detalhesRegiao)
                {
                    // The single-copy and subscription Monday–Saturday figures are turned into
                    // Monday–Sunday averages. The consolidated Monday–Saturday average is derived
                    // from segDom and domingo, because neither query returns a consolidated
                    // Monday–Saturday column.
                    float mediaSegDomAvulsa = calcMediaSegDom(detalhe.segSabAvulsa, detalhe.domingoAvulsa, detalhe.qtdeDiasSegSab, detalhe.qtdeDiasSegDom);
                    float mediaSegDomAssinatura = calcMediaSegDom(detalhe.segSabAssinatura, detalhe.domingoAssinatura, detalhe.qtdeDiasSegSab, detalhe.qtdeDiasSegDom);
                    float mediaSegSab = calcMediaSegSab(detalhe.segDom, detalhe.domingo, detalhe.qtdeDiasSegSab, detalhe.qtdeDiasSegDom);

                    // Identity and consolidated columns are copied as read, but qtdeDiasSegSab and
                    // qtdeDiasSegDom are not copied. Each sale-type figure is scaled against its
                    // consolidated counterpart: Sunday figures against domingo, Monday–Saturday
                    // figures against the derived mediaSegSab, and Monday–Sunday figures against
                    // segDom.
                    detalhesSemRestricao.Add(new DetalhesRegiao
                    {
                        idVeiculo = detalhe.idVeiculo,
                        veiculo = detalhe.veiculo,
                        idTipoEdicao = detalhe.idTipoEdicao,
                        descricaoTipoEdicao = detalhe.descricaoTipoEdicao,
                        idTipoFormato = detalhe.idTipoFormato,
                        descricaoTipoFormato = detalhe.descricaoTipoFormato,
                        qtdeDias = detalhe.qtdeDias,
                        idRegiao = detalhe.idRegiao,
                        descricaoRegiao = detalhe.descricaoRegiao,
                        idEstado = detalhe.idEstado,
                        descricaoEstado = detalhe.descricaoEstado,
                        paisUf = detalhe.paisUf,
                        capital = detalhe.capital,
                        domingo = detalhe.domingo,
                        segDom = detalhe.segDom,
                        domingoAvulsa = calcMetrica(detalhesRegiao, detalhe.idVeiculo, detalhe.idTipoFormato, detalhe.idEstado, detalhe.capital, DOMINGO, detalhe.domingo, detalhe.domingoAvulsa),
                        segSabAvulsa = calcMetrica(detalhesRegiao, detalhe.idVeiculo, detalhe.idTipoFormato, detalhe.idEstado, detalhe.capital, SEGSAB, mediaSegSab, detalhe.segSabAvulsa),
                        segDomAvulsa = calcMetrica(detalhesRegiao, detalhe.idVeiculo, detalhe.idTipoFormato, detalhe.idEstado, detalhe.capital, SEGDOM, detalhe.segDom, mediaSegDomAvulsa),
                        domingoAssinatura = calcMetrica(detalhesRegiao, detalhe.idVeiculo, detalhe.idTipoFormato, detalhe.idEstado, detalhe.capital, DOMINGO, detalhe.domingo, detalhe.domingoAssinatura),
                        segSabAssinatura = calcMetrica(detalhesRegiao, detalhe.idVeiculo, detalhe.idTipoFormato, detalhe.idEstado, detalhe.capital, SEGSAB, mediaSegSab, detalhe.segSabAssinatura),
                        segDomAssinatura = calcMetrica(detalhesRegiao, detalhe.idVeiculo, detalhe.idTipoFormato, detalhe.idEstado, detalhe.capital, SEGDOM, detalhe.segDom, mediaSegDomAssinatura)
                    });
                }

                return detalhesSemRestricao;
            }
        }

        /// <summary>
        /// Example: segSab 100 over 26 days and domingo 150 over 30 days (4 Sundays) gives
        /// (2600 + 600) / 30 = 106.67. A zero day count gives NaN or infinity under float division
        /// instead of throwing.
        /// </summary>
        private float calcMediaSegDom(float segSab, float domingo, int qtdeDiasSegSab, int qtdeDiasSegDom)
        {
            return ((segSab * qtdeDiasSegSab) + domingo * (qtdeDiasSegDom - qtdeDiasSegSab)) / qtdeDiasSegDom;
        }

        /// <summary>
        /// Inverse of calcMediaSegDom. Example: segDom 90 over 30 days and domingo 150 over 4
        /// Sundays, 26 days left, gives (2700 - 600) / 26 = 80.77.
        /// </summary>
        private float calcMediaSegSab(float segDom, float domingo, int qtdeDiasSegSab, int qtdeDiasSegDom)
        {
            // qtdeDiasSegDom minus qtdeDiasSegSab is the number of Sundays, so this removes the
            // Sunday volume from the full-week total before dividing by the remaining days. A zero
            // qtdeDiasSegSab gives infinity or NaN rather than an exception.
            return ((segDom * qtdeDiasSegDom) - domingo * (qtdeDiasSegDom - qtdeDiasSegSab)) / qtdeDiasSegSab;
        }

        /// <summary>
        /// Example: a capital row has domingo 300 and domingoAvulsa 120, and its non-capital
        /// counterpart has domingo 200. The total is 500, so the result is 300 * (120 / 500) = 72.
        /// With no counterpart the total equals metricaConsolidada, and the sale-type value comes
        /// back unchanged.
        /// </summary>
        private float calcMetrica(IEnumerable<DetalhesRegiao> detalhesRegiao, int idVeiculo, int idTipoFormato, int idEstado, bool capital, string metrica, float metricaConsolidada, float metricaTipoVenda)
        {
            float metricaTotal = calcMetricaTotal(detalhesRegiao, idVeiculo, idTipoFormato, idEstado, capital, metrica, metricaConsolidada);
            // Float division: a zero metricaTotal yields NaN or infinity, which is returned rather
            // than thrown.
            return metricaConsolidada * (metricaTipoVenda / metricaTotal);
        }

        /// <summary>
        /// Expects at most one row with the same title, format and state but the opposite capital
        /// flag. The first match is used. If no row matches, the consolidated value stands alone.
        /// </summary>
        private float calcMetricaTotal(IEnumerable<DetalhesRegiao> detalhesRegiao, int idVeiculo, int idTipoFormato, int idEstado, bool capital, string metrica, float metricaConsolidada)
        {
            // This is a linear scan of the whole list, run six times for every row in Post, so the
            // work grows with the square of the row count. The !capital test selects the other
            // area of the same state.
            DetalhesRegiao detalhes = detalhesRegiao.Where(a =>
                a.idVeiculo == idVeiculo &&
                a.idTipoFormato == idTipoFormato &&
                a.capital == !capital &&
                a.idEstado == idEstado).FirstOrDefault();

            if (detalhes == null) return metricaConsolidada;

            if (metrica == DOMINGO)
            {
                return metricaConsolidada + detalhes.domingo;
            }
            else if (metrica == SEGDOM)
            {
                return metricaConsolidada + detalhes.segDom;
            }
            else if (metrica == SEGSAB)
            {
                // The opposite row has no Monday–Saturday column, so its figure is rebuilt from
                // its own segDom, domingo and day counts. This mirrors how Post derives
                // mediaSegSab for the current row.
                return metricaConsolidada + calcMediaSegSab(detalhes.segDom, detalhes.domingo, detalhes.qtdeDiasSegSab, detalhes.qtdeDiasSegDom);
            }
            else
                return metricaConsolidada;
        }
    }
}
