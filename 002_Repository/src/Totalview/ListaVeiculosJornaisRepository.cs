/*
 * Lists one month's newspaper circulation per publication, region and state in two formats, read
 * from MySQL through Dapper. A print query and a digital query share the same month and year
 * parameters. Their rows are appended to one list, print rows first. Each row's metrica is the sum
 * of segDom from circulacao_jornal_regional for its group.
 */
using System.Collections.Generic;
using System.Data;
using Dapper;
using Entities._Shared;

namespace Repository.Totalview
{
    public class ListaVeiculosJornaisRepository
    {
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            using (IDbConnection conn = BaseRepository.ConnectionMySQL())
            {
                // Print rows come only from publications with codCirculacao 4, excluding the
                // listed types and publication 942. The CASE adds ' - Extraordinária' for types 5
                // to 8, but since types 7 and 8 are excluded here, only types 5 and 6 get it.
                var sqlImpresso =
                    @" SELECT SQL_CACHE
                            P.codPublicacao AS idVeiculo, 
                            CASE 
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,
                            1 AS idTipoFormato,       
                            'Impresso' AS descricaoTipoFormato,                            
                            GUC.cod_region AS idRegiao,
                            region AS descricaoRegiao,
                            CJR.codEstado AS idEstado,
                            estado AS descricaoEstado,
                            LOWER(CONCAT('BR-',uf)) AS paisUf,                            
                            SUM(CJR.segDom) AS metrica
                    FROM 
                            circulacao_jornal_regional CJR 
                    INNER JOIN
                            publicacao P ON P.codPublicacao = CJR.codPublicacao 
                    INNER JOIN
                            geo_uf_cods GUC ON GUC.cod_uf = CJR.codEstado
                    INNER JOIN
                            geo_regions GR ON GR.cod_region = GUC.cod_region
                    WHERE
                            CJR.mes = @mes
                            AND CJR.ano = @ano
                            AND P.codCirculacao = 4
                            AND P.codTipoPublicacao NOT IN (11,3,4,7,8)
                            AND P.codPublicacao NOT IN (942)
                    GROUP BY
                        idVeiculo, idRegiao, idEstado, idTipoFormato";

                // The derived table pairs each type 11 publication with type 1 publications whose
                // trimmed name equals its name up to the first ' -'. For 'ABC - Digital', ' -' is
                // at position 4, SUBSTRING keeps 'ABC ' and TRIM gives 'ABC'. Circulation is read
                // under the digital code, but idVeiculo and veiculo come from the matched print
                // title, so a digital row shares its id with that title's print row. A digital
                // code matching several print titles yields a group for each. The CASE tests the
                // type of the first publication found with the base name.
                var sqlDigital =
                     @"SELECT SQL_CACHE
                            P.codPublicacao AS idVeiculo, 
                            CASE 
                                WHEN P.codTipoPublicacao IN (5,6,7,8) THEN CONCAT(P.nomePublicacao,' - Extraordinária')
                                ELSE P.nomePublicacao
                            END AS veiculo,                            
                            2 AS idTipoFormato,
                            'Digital' AS descricaoTipoFormato,
                            GUC.cod_region AS idRegiao,
                            region AS descricaoRegiao,
                            CJR.codEstado AS idEstado,
                            estado AS descricaoEstado,
                            LOWER(CONCAT('BR-',uf)) AS paisUf,                            
                            SUM(CJR.segDom) AS metrica
                    FROM 
                            circulacao_jornal_regional CJR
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
                                    P.codTipoPublicacao AS codTipoPublicacaoDigital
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
                                ) P ON P.codPublicacaoDigital = CJR.codPublicacao
                    INNER JOIN
                            geo_uf_cods GUC ON GUC.cod_uf = CJR.codEstado
                    INNER JOIN
                            geo_regions GR ON GR.cod_region = GUC.cod_region
                    WHERE 
                          CJR.mes = @mes
                          AND CJR.ano = @ano                           
                    GROUP BY                                                  
                          idVeiculo, idRegiao, idEstado, idTipoFormato";

                // One parameter object feeds both queries, so print and digital rows cover the
                // same month and year.
                var parametros = new { mes = filtros.periodo.mes, ano = filtros.periodo.ano };

                var list = new List<ListaVeiculosTotalview>();

                list.AddRange(conn.Query<ListaVeiculosTotalview>(sqlImpresso, parametros));
                list.AddRange(conn.Query<ListaVeiculosTotalview>(sqlDigital, parametros));

                return list;
            }
        }
    }
}
