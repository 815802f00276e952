/*
 * Reads one month of regional newspaper circulation from MySQL and returns it as Totalview vehicle
 * rows, one per publication, region, state and format. Month and year come from the filter's
 * period and are sent as query parameters. Every row is tagged format 1 'Impresso' and gets a
 * lowercased 'br-' state code built from uf.
 */
using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;

namespace Repository.Totalview
{
    public class ListaVeiculosJornaisSuplementosRepository
    {
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            using (IDbConnection connection = BaseRepository.ConnectionMySQL())
            {
                // Sums segDom per group. The WHERE keeps circulation code 4 and types 3, 4, 7 and
                // 8, and drops publication 942. So, of the types 5 to 8 that the CASE renames,
                // only 7 and 8 ever get ' - Extraordinária'.
                var sql = @" SELECT SQL_CACHE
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
                            AND P.codTipoPublicacao IN (3,4,7,8)
                            AND P.codPublicacao NOT IN (942)
                    GROUP BY
                        idVeiculo, idRegiao, idEstado, idTipoFormato";

                List<ListaVeiculosTotalview> retorno = new List<ListaVeiculosTotalview>();
                // Only mes and ano of the filters are used. Rows are copied into the list before
                // the using block disposes the connection.
                retorno.AddRange(connection.Query<ListaVeiculosTotalview>(sql, new { mes = filtros.periodo.mes, ano = filtros.periodo.ano }));
                return retorno;
            }

        }
    }
}
