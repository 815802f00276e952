/*
 * Builds a monthly circulation list from two queries with identical columns, one for print rows
 * and one for digital rows, and returns them concatenated. Post builds an optional state clause
 * from filtros.permissao.estados and splices it into both SQL strings. It runs both queries on one
 * connection with the same month and year and maps every row to Entities.Jornais.ListaVeiculos.
 * Each row pairs per-weekday figures from circulacao_jornal with weekday counts from
 * circulacao_jornal_dias_da_semana, plus derived totals and averages. idTipoFormato 1 or 2 tells
 * the two sets apart.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using Entities.Jornais;
using Entities._Shared;

namespace Repository.Jornais
{
    public class TotalGeralRepository
    {
        /// <summary>
        /// filtros.periodo supplies mes and ano to both queries. filtros.permissao is read only
        /// inside the try, so a null there only drops the state filter, while a null
        /// filtros.periodo throws after both SQL strings are built. The returned List is fully
        /// materialized and stays usable after the connection is disposed.
        /// </summary>
        public IEnumerable<Entities.Jornais.ListaVeiculos> Post(Filtros filtros)
        {
            using (IDbConnection cn = BaseRepository.ConnectionMySQL())
            {
                //restrição de estados no caso de conhecer os jornais em específico
                string strRestringeEstados = string.Empty;
                try
                {
                    // Null and the exact string "0,0,0" leave strRestringeEstados empty. Any
                    // exception inside the try is swallowed with the same effect, so both queries
                    // then run over every state.
                    if (filtros.permissao.estados != null && !filtros.permissao.estados.Equals("0,0,0"))
                    {
                        // Tokens are trimmed and kept only when non-empty and all digits, so "26
                        // ,x,31" keeps "26" and "31" and gives "AND P.codUfSede IN (26,31)".
                        var idsEstados = filtros.permissao.estados.Split(',').Select(e => e.Trim()).Where(e => e.Length > 0 && e.All(char.IsDigit));
                        // If every token is filtered out the clause becomes "IN (NULL)", which
                        // matches no rows, so the restriction still holds.
                        strRestringeEstados = "AND P.codUfSede IN (" + string.Join(",", idsEstados.DefaultIfEmpty("NULL")) + ")";
                    }
                }
                catch { }

                // Print rows cover publications with codCirculacao 4, leaving out movement types 6
                // and 9, publication type 11 and publication 942; types 5 to 8 get " -
                // Extraordinária" appended to the name. idCidade packs state and city into one
                // number, so state 35 and city 50308 give 3550308. mediaSegSab divides
                // Monday–Saturday circulation by the Monday–Saturday day count, so 26000 over 26
                // days gives 1000. Adding a Sunday total of 5000 over 4 Sundays makes mediaSegDom
                // 31000 / 30, about 1033.33.
                var sqlImpressos = string.Format(@" SELECT SQL_CACHE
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
                            TP.descricaoCodTipoPublicacao AS descricaoTipoEdicao,
                            GUC.cod_region AS idRegiao,
                            P.codUfSede AS idEstado,
                            (P.codUfSede*100000 + P.codCidadeSede) AS idCidade,
                            CONCAT(IF(CJDS.domingo>0,'D,',','),IF(CJDS.segunda>0,'S,',','), IF(CJDS.terca>0,'T,',','), IF(CJDS.quarta>0,'Q,',','), IF(CJDS.quinta>0,'Q,',','), IF(CJDS.sexta>0,'S,',','), IF(CJDS.sabado>0,'S','')) AS diasDaSemana,
                            1 AS idTipoFormato,
                            'Impresso' AS descricaoTipoFormato, 
                            (CJDS.domingo + CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS qtdeDias,
                            CJ.codTipoCirculacao AS idTipoVenda,
                            TC.descricaoTipoCirculacao AS descricaoTipoVenda,
                            CJ.codTipoMovimento AS idTipoMovimento,
                            TM.descricaoTipoMovimento AS descricaoTipoMovimento,
                            CJ.domingo AS domingo,
                            CJ.segunda AS segunda,
                            CJ.terca AS terca,
                            CJ.quarta AS quarta,
                            CJ.quinta AS quinta,
                            CJ.sexta AS sexta,
                            CJ.sabado AS sabado,
                            (CJ.segunda + CJ.terca + CJ.quarta + CJ.quinta + CJ.sexta + CJ.sabado) / (CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS mediaSegSab,
                            (CJ.segunda + CJ.terca + CJ.quarta + CJ.quinta + CJ.sexta + CJ.sabado) AS totalSegSab,
                            (CJ.segunda + CJ.terca + CJ.quarta + CJ.quinta + CJ.sexta + CJ.sabado + CJ.domingo) / (CJDS.domingo + CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS mediaSegDom,  
                            (CJ.segunda + CJ.terca + CJ.quarta + CJ.quinta + CJ.sexta + CJ.sabado + CJ.domingo) AS totalSegDom
                    FROM 
                            circulacao_jornal CJ
                    INNER JOIN
                            publicacao P ON P.codPublicacao = CJ.codPublicacao 
                    INNER JOIN
                            filiado_impresso F ON F.codFiliado = P.codFiliado
                    INNER JOIN
                            tipo_circulacao TC ON TC.codTipoCirculacao = CJ.codTipoCirculacao
                    INNER JOIN
                            tipo_publicacao TP ON TP.codTipoPublicacao = P.codTipoPublicacao
                    INNER JOIN
                            tipo_movimento TM ON TM.codTipoMovimento = CJ.codTipoMovimento                    
                    INNER JOIN
                            circulacao_jornal_dias_da_semana CJDS ON CJDS.codPublicacao = CJ.codPublicacao AND CJDS.mes = CJ.mes AND CJDS.ano = CJ.ano
                    INNER JOIN
                            geo_uf_cods GUC ON GUC.cod_uf = P.codUfSede                            
                    WHERE
                            CJ.mes = @mes
                            AND CJ.ano = @ano                
                            AND P.codCirculacao = 4
                            AND CJ.codTipoMovimento NOT IN (6,9)
                            AND P.codTipoPublicacao NOT IN (11)
                            AND P.codPublicacao NOT IN (942)
                            {0}", strRestringeEstados);

                // Digital editions (type 11) are matched to their print title by the name part
                // before " -", so "Folha - Digital" links to the type 1 publication named "Folha" in
                // the same state; a digital name without " -" yields an empty prefix and finds no match.
                var sqlDigitais = string.Format(@" SELECT SQL_CACHE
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
                            TP.descricaoCodTipoPublicacao AS descricaoTipoEdicao,
                            GUC.cod_region AS idRegiao,
                            P.codUfSede AS idEstado,
                            (P.codUfSede*100000 + P.codCidadeSede) AS idCidade,
                            CONCAT(IF(CJDS.domingo>0,'D,',','),IF(CJDS.segunda>0,'S,',','), IF(CJDS.terca>0,'T,',','), IF(CJDS.quarta>0,'Q,',','), IF(CJDS.quinta>0,'Q,',','), IF(CJDS.sexta>0,'S,',','), IF(CJDS.sabado>0,'S','')) AS diasDaSemana,
                            2 AS idTipoFormato,
                            'Digital' AS descricaoTipoFormato,
                            (CJDS.domingo + CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS qtdeDias,
                            CJ.codTipoCirculacao AS idTipoVenda,
                            TC.descricaoTipoCirculacao AS descricaoTipoVenda,
                            CJ.codTipoMovimento AS idTipoMovimento,
                            TM.descricaoTipoMovimento AS descricaoTipoMovimento,
                            CJ.domingo AS domingo,
                            CJ.segunda AS segunda,
                            CJ.terca AS terca,
                            CJ.quarta AS quarta,
                            CJ.quinta AS quinta,
                            CJ.sexta AS sexta,
                            CJ.sabado AS sabado,
                            (CJ.segunda + CJ.terca + CJ.quarta + CJ.quinta + CJ.sexta + CJ.sabado) / (CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS mediaSegSab,
                            (CJ.segunda + CJ.terca + CJ.quarta + CJ.quinta + CJ.sexta + CJ.sabado) AS totalSegSab,
                            (CJ.segunda + CJ.terca + CJ.quarta + CJ.quinta + CJ.sexta + CJ.sabado + CJ.domingo) / (CJDS.domingo + CJDS.segunda + CJDS.terca + CJDS.quarta + CJDS.quinta + CJDS.sexta + CJDS.sabado) AS mediaSegDom,  
                            (CJ.segunda + CJ.terca + CJ.quarta + CJ.quinta + CJ.sexta + CJ.sabado + CJ.domingo) AS totalSegDom
                    FROM 
                            circulacao_jornal CJ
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
                                    AND P.codUfSede = PD.codUfSede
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
                            filiado_impresso F ON F.codFiliado = P.codFiliado
                    INNER JOIN
                            tipo_circulacao TC ON TC.codTipoCirculacao = CJ.codTipoCirculacao
                    INNER JOIN
                            tipo_publicacao TP ON TP.codTipoPublicacao = P.codTipoPublicacao
                    INNER JOIN
                            tipo_movimento TM ON TM.codTipoMovimento = CJ.codTipoMovimento
                    INNER JOIN
                            circulacao_jornal_dias_da_semana CJDS ON CJDS.codPublicacao = CJ.codPublicacao AND CJDS.mes = CJ.mes AND CJDS.ano = CJ.ano
                    INNER JOIN
                            geo_uf_cods GUC ON GUC.cod_uf = P.codUfSede                           
                    WHERE 
                          CJ.mes = @mes
                          AND CJ.ano = @ano
                          {0}", strRestringeEstados);

                // Both queries use only @mes and @ano, because the state filter is already in the
                // SQL text, so one parameter object serves both.
                var parametros = new { mes = filtros.periodo.mes, ano = filtros.periodo.ano };

                // The list holds every print row ahead of every digital row. Each Query result is
                // read in full before the next query is sent on the same connection.
                var result = new List<ListaVeiculos>();
                result.AddRange(cn.Query<ListaVeiculos>(sqlImpressos, parametros).ToList());
                // Digital rows take idVeiculo, affiliate, state and city from the matched type 1
                // print publication, so print and digital figures share one idVeiculo. Their name
                // is the prefix itself, and the type behind descricaoTipoEdicao and the suffix is
                // the lowest type among same-state publications with that trimmed name. SUBSTRING
                // stops at the space before the hyphen, which TRIM removes. The state clause still
                // works because the derived table exposes codUfSede under alias P. A digital title
                // matching two print titles that pass the derived table's filters appears once per
                // match.
                result.AddRange(cn.Query<ListaVeiculos>(sqlDigitais, parametros).ToList());

                // When neither query matches, the returned list is empty, not null.
                return result;
            }
        }
    }
}
