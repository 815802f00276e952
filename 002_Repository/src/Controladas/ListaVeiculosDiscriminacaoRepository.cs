/*
 * Builds the circulation breakdown list from MySQL for one month, with optional vehicle and state
 * filters. It runs two queries and concatenates their rows. The first covers regular publications,
 * labelling each as printed or digital. The second covers paid digital editions registered under
 * their own publication id, folding them back onto the matching printed publication. Both queries
 * share the same period expression and filter fragments, which are built as SQL text before either
 * query runs.
 */
using Dapper;
using Entities._Shared;
using Entities.Controladas;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository.Controladas
{
    public class ListaVeiculosDiscriminacaoRepository
    {
        /// <summary>
        /// Returns an empty list when neither query matches; the connection is disposed only after
        /// both queries, whose rows Dapper buffers by default.
        /// </summary>
        public IEnumerable<ListaVeiculosDiscriminacao> Post(Filtros filtros)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // periodo is the month as yyyymm text, zero-padded so it compares like the stored
                // ranges: mes 4 of ano YYYY gives YYYY04, and mes 11 gives YYYY11.
                var periodo = filtros.periodo.mes < 10 ? filtros.periodo.ano.ToString() + "0" + filtros.periodo.mes.ToString() : filtros.periodo.ano.ToString() + filtros.periodo.mes.ToString();

                var StrFiltroVeiculos = "";
                if (filtros.idsVeiculos != null && filtros.idsVeiculos.Count() > 0)
                {
                    // The ids are joined with commas into an IN list; a null or empty list adds no
                    // vehicle condition.
                    StrFiltroVeiculos = "AND P.codPublicacao IN (" + string.Join(",", filtros.idsVeiculos.ToArray()) + ")";
                }

                string StrFiltroEstados = string.Empty;
                // Any exception while building the state fragment leaves it empty, and the queries
                // then run without a state condition.
                try
                {
                    // A null value or "0,0,0" adds no state condition, so every state is returned.
                    if (filtros.permissao.estados != null && !filtros.permissao.estados.Equals("0,0,0"))
                    {
                        // Tokens are trimmed and kept only when made entirely of digits, e.g. "26,
                        // 35,x" becomes IN (26,35).
                        var estados = filtros.permissao.estados.Split(',')
                            .Select(e => e.Trim())
                            .Where(e => e.Length > 0 && e.All(c => c >= '0' && c <= '9'));
                        // If no token survives, this yields "IN (NULL)", which matches no rows.
                        StrFiltroEstados = "AND P.codUfSede IN (" + string.Join(",", estados.DefaultIfEmpty("NULL")) + ")";
                    }
                }
                catch { }

                #region Query KARDEX
                // Selects rows whose range from ano/mes to anoFinal/mesFinal contains periodo,
                // comparing zero-padded yyyymm strings. Publication types 5 to 8 get a " -
                // Extraordinária" suffix. Type 2 with circulation 11 is reported as format 2
                // Digital and all others as 1 Impresso, and type 11 is left to the second query.
                var queryKardex = @"SELECT SQL_CACHE
                            STR_TO_DATE(CONCAT(CR.ano, '-', CR.mes, '-', 1), '%Y-%c-%e') AS periodo,
                            STR_TO_DATE(CONCAT(CR.anoFinal, '-', CR.mesFinal, '-', 1), '%Y-%c-%e') AS periodoFinal,
                            P.codPublicacao AS idVeiculo, 
                            CASE 
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,                            
                            IF(P.codTipoPublicacao = 2 AND P.codCirculacao = 11,2,1) AS idTipoFormato,
                            IF(P.codTipoPublicacao = 2 AND P.codCirculacao = 11,'Digital','Impresso') AS descricaoTipoFormato, 
                            CR.flagRamoEspecialidade AS idTipoDiscriminacao,
                            IF(CR.flagRamoEspecialidade = 1,'Discriminação de Ramos','Discriminação de Cargos e Especialidades') AS descricaoTipoDiscriminacao, 
                            CR.ordem AS ordem,
                            CR.discriminacao AS discriminacao,
                            CR.empresas AS empresas,                            
                            CR.exemplares AS exemplares
                    FROM 
                            circulacao_revista_discriminacao CR
                    INNER JOIN
                            publicacao P ON P.codPublicacao = CR.codPublicacao
                    WHERE
                            " + periodo + @" BETWEEN CONCAT(CR.ano,IF(CR.mes < 10,CONCAT(0,CR.mes),CR.mes)) AND CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal))
                            " + StrFiltroVeiculos +
                            @" AND P.codCirculacao IN (1,2,3,5,6,9,10,11)
                            AND P.codTipoPublicacao NOT IN (11)
                            " + StrFiltroEstados +
                            @" ORDER BY
                            idVeiculo, idTipoFormato, idTipoDiscriminacao, ordem;";
                #endregion

                #region Query Digital pagos (versão digital tem outro ID no cadastro do KARDEX)
                // Type 11 publications are matched to an active type 2 publication whose trimmed
                // name equals the digital name cut at the first " -"; for example, "Revista X -
                // Digital" matches "Revista X". Rows are reported under that printed publication's
                // id with format fixed to 2. The vehicle and state fragments apply to the derived
                // table P, so they filter by the printed publication's id and state.
                var queryVersaoDigital = @"SELECT SQL_CACHE
                            STR_TO_DATE(CONCAT(CR.ano, '-', CR.mes, '-', 1), '%Y-%c-%e') AS periodo,
                            STR_TO_DATE(CONCAT(CR.anoFinal, '-', CR.mesFinal, '-', 1), '%Y-%c-%e') AS periodoFinal,
                            P.codPublicacao AS idVeiculo, 
                            CASE 
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,                            
                            2 AS idTipoFormato,
                            'Digital' AS descricaoTipoFormato, 
                            CR.flagRamoEspecialidade AS idTipoDiscriminacao,
                            IF(CR.flagRamoEspecialidade = 1,'Discriminação de Ramos','Discriminação de Cargos e Especialidades') AS descricaoTipoDiscriminacao, 
                            CR.ordem AS ordem,
                            CR.discriminacao AS discriminacao,
                            CR.empresas AS empresas,                            
                            CR.exemplares AS exemplares
                    FROM 
                            circulacao_revista_discriminacao CR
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
                                  AND P.codCirculacao IN (1,2,3,5,6,9,10,11)
                                  AND P.codTipoPublicacao = 2
                              WHERE
                                  PD.codTipoPublicacao = 11
                                  AND PD.codCirculacao IN (1,2,3,5,6,9,10,11)
                                  AND P.codCirculacao IN (1,2,3,5,6,9,10,11)
                                  AND P.status = 'A'
                              ) P ON P.codPublicacaoDigital = CR.codPublicacao                                      
                    WHERE
                            " + periodo + @" BETWEEN CONCAT(CR.ano,IF(CR.mes < 10,CONCAT(0,CR.mes),CR.mes)) AND CONCAT(CR.anoFinal,IF(CR.mesFinal < 10,CONCAT(0,CR.mesFinal),CR.mesFinal))
                            " + StrFiltroVeiculos + @"
                            " + StrFiltroEstados + @"
                    ORDER BY
                            idVeiculo, idTipoFormato, idTipoDiscriminacao, ordem;";
                #endregion

                List<ListaVeiculosDiscriminacao> listaVeiculosDiscriminacaos = new List<ListaVeiculosDiscriminacao>();

                // Regular rows come first and digital rows follow; each half keeps its own ORDER
                // BY, but the combined list is not re-sorted.
                listaVeiculosDiscriminacaos.AddRange(connection.Query<ListaVeiculosDiscriminacao>(queryKardex));
                listaVeiculosDiscriminacaos.AddRange(connection.Query<ListaVeiculosDiscriminacao>(queryVersaoDigital));

                return listaVeiculosDiscriminacaos;
            }
        }
    }
}
