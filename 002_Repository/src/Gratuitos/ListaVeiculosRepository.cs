/*
 * Returns the total audited distribution of each publication per point type for one month and
 * year, read from gra_dados_gratuito_planner. Each total is joined to the publication, its
 * affiliate, its periodicity and the point-type description. Post reads only filtros.periodo, so
 * no vehicle or state restriction applies, and Dapper maps each row to ListaVeiculos.
 */
using Dapper;
using Entities.Gratuitos;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;

namespace Repository.Gratuitos
{
    public class ListaVeiculosRepository
    {
        public IEnumerable<ListaVeiculos> Post(Filtros filtros)
        {
            using (IDbConnection cn = BaseRepository.ConnectionMySQL())
            {
                // Groups are per point type, publication and periodicity, so a publication with
                // three point types yields three rows, ordered by publication id and then point
                // type. IFNULL reports 0 for a group whose auditado values are all null.
                // diasDaSemana comes from a correlated subquery with no default, so a publication
                // with no weekday row gets null.
                var sql = @"SELECT SQL_CACHE
                        P.codPublicacao AS idVeiculo, 
                        P.nomePublicacao AS veiculo, 
                        F.nomeFiliado,
                        F.site,
                        (SELECT municipio FROM geo_lat_long_city_br WHERE cod_municipio = F.codCidade AND cod_uf = F.codUf) as cidade,
                        (SELECT uf FROM geo_uf_cods WHERE cod_uf = F.codUf) AS UF,
                        TP.descricaoTipoPeriodicidade AS periodicidade,
                        (SELECT 
                                CONCAT(IF(domingo='S','D,',','),IF(segunda='S','S,',','), IF(terca='S','T,',','), IF(quarta='S','Q,',','), IF(quinta='S','Q,',','), IF(sexta='S','S,',','), IF(sabado='S','S',''))
                        FROM 
                                gra_semana_distribuicao
                        WHERE
                                idPublicacao = GDGP.idPublicacao) AS diasDaSemana,
                        GDGP.idTipoPonto AS idTipoPonto,
                        GTP.descricaoTipoPonto AS descricaoTipoPonto,
                        IFNULL(SUM(GDGP.auditado),0) AS distribuicao
                FROM 
                        gra_dados_gratuito_planner GDGP
                INNER JOIN
                        publicacao P ON P.codPublicacao = GDGP.idPublicacao 
                INNER JOIN
                        filiado_impresso F ON F.codFiliado = P.codFiliado
                INNER JOIN
                        tipo_periodicidade TP ON TP.codTipoPeriodicidade = P.codTipoPeriodicidade
                INNER JOIN
                        gra_tipo_ponto GTP ON GTP.idTipoPonto = GDGP.idTipoPonto
                WHERE 
                        GDGP.mes = @mes 
                        AND GDGP.ano = @ano 
                GROUP BY
                        GDGP.idTipoPonto , GDGP.idPublicacao, TP.codTipoPeriodicidade
                ORDER BY
                        GDGP.idPublicacao, GDGP.idTipoPonto;";
                return cn.Query<ListaVeiculos>(sql, new { mes = filtros.periodo.mes, ano = filtros.periodo.ano });
            }
        }
    }
}
