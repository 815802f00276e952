/*
 * Lists free print publications for one month, each with a per-day average of its audited figures,
 * broken down by region and state. Post reads month and year from filtros.periodo and queries
 * MySQL through Dapper.
 */
using System.Collections.Generic;
using System.Data;
using Dapper;
using Entities._Shared;

namespace Repository.Totalview
{
    public class ListaVeiculosGratuitosRepository
    {
        public IEnumerable<ListaVeiculosTotalview> Post(Filtros filtros)
        {
            using (IDbConnection conn = BaseRepository.ConnectionMySQL())
            {
                // QD counts, per publication, the distinct days in the month that have published,
                // audited rows above zero. Because it is grouped by publication within one month,
                // it yields one row per publication, so the join does not multiply rows. metrica
                // divides a group's summed auditado by that day count: 3000 over 30 days gives
                // 100. Distribution points reach a state and region through their municipality,
                // and a uf of 'SP' becomes paisUf 'br-sp'.
                string sql = @"SELECT SQL_CACHE
                        P.codPublicacao AS idVeiculo, 
                        P.nomePublicacao AS veiculo, 
                        1 AS idTipoFormato,
                        'Impresso' AS descricaoTipoFormato,
                        GR.cod_region AS idRegiao,
                        GR.region AS descricaoRegiao,
                        GUC.cod_uf AS idEstado,
                        GUC.estado AS descricaoEstado,
                        LOWER(CONCAT('BR-',GUC.uf)) AS paisUf,
                        (SUM(auditado) / QD.qtdeDias) AS metrica
                FROM 
                        gra_dados_gratuito GDG
                INNER JOIN 
                        gra_ponto_distribuicao GPD ON GPD.idPublicacao = GDG.idPublicacao AND GPD.idPontoDistribuicao = GDG.idPontoDistribuicao     
                INNER JOIN
                        (SELECT 
                               idPublicacao,
                               MONTH(dataReparte) AS mes,
                               YEAR(dataReparte) AS ano,
                               COUNT(DISTINCT Day(dataReparte)) AS qtdeDias 
                         FROM 
                                gra_dados_gratuito GDG 
                         WHERE 
                                MONTH(GDG.dataReparte) = @mes
                                AND YEAR(GDG.dataReparte) = @ano
                                AND GDG.flagDivulgado = 'Y' 
                                AND GDG.realizado IS NOT NULL 
                                AND GDG.auditado IS NOT NULL 
                                AND GDG.auditado > 0
                         GROUP BY
                            idPublicacao, mes, ano
                        ) QD ON QD.idPublicacao = GDG.idPublicacao                  
                INNER JOIN
                        publicacao P ON P.codPublicacao = GDG.idPublicacao 
                INNER JOIN
                        geo_lat_long_city_br GLLCB ON GLLCB.id = GPD.idMunicipio                                                  
                INNER JOIN
                        geo_uf_cods GUC ON GUC.cod_uf = GLLCB.cod_uf
                INNER JOIN
                        geo_regions GR ON GR.cod_region = GUC.cod_region                                                
                WHERE 
                        MONTH(GDG.dataReparte) = @mes
                        AND YEAR(GDG.dataReparte) = @ano
                        AND GDG.flagDivulgado = 'Y'
                        AND realizado IS NOT NULL 
                        AND auditado IS NOT NULL 
                        AND auditado > 0
                GROUP BY
                        idVeiculo, idRegiao, idEstado, idTipoFormato
                ORDER BY
                        idVeiculo, idRegiao, idEstado, idTipoFormato;";

                // Query buffers by default, so the rows are read before the connection is
                // disposed.
                return conn.Query<ListaVeiculosTotalview>(sql, new { mes = filtros.periodo.mes, ano = filtros.periodo.ano });
            }
        }
    }
}
