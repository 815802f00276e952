/*
 * Totals the audited distribution from gra_dados_gratuito_planner for one month and year, per
 * point type, publication, periodicity, region and state. Each total carries the publication and
 * point-type descriptions. Post first builds an optional state clause from
 * filtros.permissao.estados and splices it into the query with string.Format. Dapper then binds
 * month and year and maps each row to ListaVeiculos.
 */
using Dapper;
using Entities.Gratuitos;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository.Gratuitos
{
    public class TotalGeralRepository
    {
        public IEnumerable<ListaVeiculos> Post(Filtros filtros)
        {
            using (IDbConnection cn = BaseRepository.ConnectionMySQL())
            {
                //restrição de estados no caso de conhecer os jornais em específico
                string strRestringeEstados = string.Empty;
                try
                {
                    // Only a non-null value other than exactly "0,0,0" adds the clause. An
                    // exception anywhere in the block is swallowed and leaves the query with no
                    // state filter.
                    if (filtros.permissao.estados != null && !filtros.permissao.estados.Equals("0,0,0"))
                    {
                        // Empty and non-numeric tokens are dropped, so "12, 41,," gives "AND
                        // P.codUfSede IN (12,41)". The filter tests the publication's P.codUfSede,
                        // while the region and state columns in the result come from the planner
                        // row's idRegiao and idUf.
                        var idsEstados = filtros.permissao.estados.Split(',').Select(e => e.Trim()).Where(e => e.Length > 0 && e.All(char.IsDigit));
                        strRestringeEstados = "AND P.codUfSede IN (" + string.Join(",", idsEstados.DefaultIfEmpty("NULL")) + ")";
                    }
                }
                catch
                { }

                // A publication with planner rows in two states under one point type yields two
                // rows. Rows are ordered by point-type description and then publication name.
                // IFNULL reports 0 where every audited value in a group is null.
                var sql = string.Format(@"SELECT 
                        P.codPublicacao AS idVeiculo, 
                        P.nomePublicacao AS veiculo, 
                        TPU.codTipoPublicacao AS idTipoVeiculo,
                        TPU.descricaoCodTipoPublicacao AS descricaoTipoVeiculo,
                        TPE.descricaoTipoPeriodicidade AS periodicidade,
                        (SELECT 
                                CONCAT(IF(domingo='S','D,',','),IF(segunda='S','S,',','), IF(terca='S','T,',','), IF(quarta='S','Q,',','), IF(quinta='S','Q,',','), IF(sexta='S','S,',','), IF(sabado='S','S',''))
                        FROM 
                                gra_semana_distribuicao
                        WHERE
                                idPublicacao = GDGP.idPublicacao) AS diasDaSemana,
                        GDGP.idTipoPonto AS idTipoPonto,
                        GTP.descricaoTipoPonto AS descricaoTipoPonto,
                        GR.cod_region AS idRegiao,
                        GR.region AS descricaoRegiao,
                        GUC.cod_uf AS idEstado,
                        GUC.estado AS descricaoEstado,
                        IFNULL(SUM(GDGP.auditado),0) AS distribuicao
                FROM 
                        gra_dados_gratuito_planner GDGP
                INNER JOIN
                        publicacao P ON P.codPublicacao = GDGP.idPublicacao                           
                INNER JOIN     
                        tipo_publicacao TPU ON TPU.codTipoPublicacao = P.codTipoPublicacao
                INNER JOIN
                        tipo_periodicidade TPE ON TPE.codTipoPeriodicidade = P.codTipoPeriodicidade
                INNER JOIN
                        gra_tipo_ponto GTP ON GTP.idTipoPonto = GDGP.idTipoPonto
                INNER JOIN
                        geo_regions GR ON GR.cod_region = GDGP.idRegiao
                INNER JOIN
                        geo_uf_cods GUC ON GUC.cod_uf = GDGP.idUf
                WHERE 
                        GDGP.mes = @mes 
                        AND GDGP.ano = @ano 
                        {0}
                GROUP BY
                        GDGP.idTipoPonto , GDGP.idPublicacao, TPE.codTipoPeriodicidade, GDGP.idRegiao, GDGP.idUf
                ORDER BY
                        GTP.descricaoTipoPonto, P.nomePublicacao;", strRestringeEstados);

                return cn.Query<ListaVeiculos>(sql, new { mes = filtros.periodo.mes, ano = filtros.periodo.ano });
            }
        }
    }
}
