/*
 * Builds a detailed monthly list of distribution data with one row per publication, publication
 * type, point type, distribution point, region, state, municipality and zone. Each row carries the
 * point's coordinates, the weekly distribution days and an average audited distribution. Post
 * writes an optional vehicle-id clause and an optional state clause as SQL text and splices both
 * into one MySQL query with string.Format. Dapper then binds month, year and the id list and maps
 * each row to ListaVeiculosDetalhes.
 */
using Dapper;
using Entities.Gratuitos;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository.Gratuitos
{
    public class ListaVeiculosDetalhesRepository
    {
        /// <summary>
        /// Only rows with flagDivulgado 'Y', a non-null realizado and a positive auditado in the
        /// requested month and year take part, in the day count and in the outer sum alike. A null
        /// filtros throws at once, and a null filtros.periodo throws before the query is sent.
        /// </summary>
        public IEnumerable<ListaVeiculosDetalhes> Post(Filtros filtros)
        {
            using (IDbConnection cn = BaseRepository.ConnectionMySQL())
            {
                string restricaoPesquisa = string.Empty;
                // The vehicle clause is added only when the list holds at least one id, so a null
                // or empty list covers every publication. The clause uses @idsVeiculos, which
                // Dapper expands into one parameter per element, so the ids themselves are not
                // concatenated into the SQL.
                if (filtros.idsVeiculos != null && filtros.idsVeiculos.Count() > 0)
                {
                    restricaoPesquisa = "AND GDG.idPublicacao IN @idsVeiculos";
                }

                //restrição de estados no caso de conhecer os jornais em específico
                var strRestringeEstados = string.Empty;
                try
                {
                    // Null and the exact string "0,0,0" leave strRestringeEstados empty. Any
                    // exception inside the try, such as a null filtros.permissao, is caught and
                    // also leaves the query with no state filter.
                    if (filtros.permissao.estados != null && !filtros.permissao.estados.Equals("0,0,0"))
                    {
                        // Tokens are trimmed and kept only if non-empty and all digits. For " 35,
                        // 33,x1," the kept tokens are "35" and "33", giving "AND P.codUfSede IN
                        // (35,33)". When no token survives, DefaultIfEmpty supplies NULL.
                        var idsEstados = filtros.permissao.estados.Split(',').Select(e => e.Trim()).Where(e => e.Length > 0 && e.All(char.IsDigit));
                        strRestringeEstados = "AND P.codUfSede IN (" + string.Join(",", idsEstados.DefaultIfEmpty("NULL")) + ")";
                    }
                }
                catch{}

                // The vehicle clause fills both {0} and {1}, so the QD subquery covers the same
                // publications as the outer query; QD counts the distinct reporting days of each
                // publication. {2} holds the state clause. distribuicao divides a group's audited
                // sum by that day count, so 9000 over 30 counted days gives 300. Missing weekday
                // data becomes ",,,,,,", the same seven-slot shape CONCAT yields; Sunday and
                // Monday only gives "D,S,,,,,". Coordinates are cut to eight characters.
                var sql = string.Format(@"SELECT SQL_CACHE
                        P.codPublicacao AS idVeiculo, 
                        P.nomePublicacao AS veiculo, 
                        F.nomeFiliado,
                        F.site,
                        (SELECT municipio FROM geo_lat_long_city_br WHERE cod_municipio = F.codCidade AND cod_uf = F.codUf) as cidade,
                        (SELECT uf FROM geo_uf_cods WHERE cod_uf = F.codUf) AS UF,
                        GLLCB2.municipio AS cidadeVeiculo,
                        TPU.codTipoPublicacao AS idTipoVeiculo,
                        REPLACE(TPU.descricaoCodTipoPublicacao, 'Gratuitas - ', '') AS descricaoTipoVeiculo,
                        TPE.descricaoTipoPeriodicidade AS periodicidade,
                        IFNULL(DS.diasDaSemana,',,,,,,') AS diasDaSemana,
                        IFNULL(GO.idObservacao,0) AS idObservacao,
                        IFNULL(GO.descricaoObservacao, 'Diversos') AS descricaoObservacao,
                        GTP.idTipoPonto AS idTipoPonto,
                        GTP.descricaoTipoPonto AS descricaoTipoPonto,
                        GDG.idPontoDistribuicao AS idPontoDistribuicao,
                        LEFT(IFNULL(GPD.latitude,0),8) AS latitude,
                        LEFT(IFNULL(GPD.longitude,0),8) AS longitude,
                        GR.cod_region AS idRegiao,
                        GR.region AS descricaoRegiao,
                        GUC.cod_uf AS idEstado,
                        GUC.estado AS descricaoEstado,
                        GLLCB.id AS idCidade,
                        GLLCB.municipio AS descricaoCidade,
                        GZ.idZona AS idZona,
                        GZ.descricaoZona AS descricaoZona,
                        IF(GDF.flagRegional = 'Y',1,0) AS flagRegional,
                        IFNULL(GDG.qtdePontos,1) AS qtdePontos,        
                        (SUM(auditado) / QD.qtdeDias) AS distribuicao
                FROM 
                        gra_dados_gratuito GDG
                INNER JOIN 
                        gra_ponto_distribuicao GPD ON GPD.idPublicacao = GDG.idPublicacao AND GPD.idPontoDistribuicao = GDG.idPontoDistribuicao     
                LEFT JOIN
                        (SELECT 
                                idPublicacao,
                                CONCAT(IF(domingo='S','D,',','),IF(segunda='S','S,',','), IF(terca='S','T,',','), IF(quarta='S','Q,',','), IF(quinta='S','Q,',','), IF(sexta='S','S,',','), IF(sabado='S','S','')) AS diasDaSemana
                        FROM 
                                gra_semana_distribuicao
                        ) DS ON DS.idPublicacao = GDG.idPublicacao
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
                                {0}
                                AND GDG.flagDivulgado = 'Y' 
                                AND GDG.realizado IS NOT NULL 
                                AND GDG.auditado IS NOT NULL 
                                AND GDG.auditado > 0
                         GROUP BY
                            idPublicacao, mes, ano
                        ) QD ON QD.idPublicacao = GDG.idPublicacao  
                INNER JOIN
                        gra_tipo_ponto GTP ON GTP.idTipoPonto = GPD.idTipoPonto        
                INNER JOIN
                        publicacao P ON P.codPublicacao = GDG.idPublicacao   
                INNER JOIN
                        filiado_impresso F ON F.codFiliado = P.codFiliado
                INNER JOIN     
                        tipo_publicacao TPU ON TPU.codTipoPublicacao = P.codTipoPublicacao 
                INNER JOIN
                        tipo_periodicidade TPE ON TPE.codTipoPeriodicidade = P.codTipoPeriodicidade                
                LEFT JOIN
                        gra_observacao GO ON GO.idPublicacao = GDG.idPublicacao AND GO.idObservacao = GDG.idObservacao
                INNER JOIN
                        geo_lat_long_city_br GLLCB ON GLLCB.id = GPD.idMunicipio
                INNER JOIN
                        geo_uf_cods GUC ON GUC.cod_uf = GLLCB.cod_uf
                INNER JOIN
                        geo_regions GR ON GR.cod_region = GUC.cod_region
                INNER JOIN
                        gra_zona GZ ON GZ.idZona = GPD.idZona AND GZ.idPublicacao = GDG.idPublicacao
                INNER JOIN
                        gra_dados_filiados GDF ON GDF.idPublicacao = GDG.idPublicacao
                INNER JOIN
                        geo_lat_long_city_br GLLCB2 ON GLLCB2.cod_uf = P.codUfSede AND GLLCB2.cod_municipio = P.codCidadeSede
                WHERE 
                        MONTH(GDG.dataReparte) = @mes
                        AND YEAR(GDG.dataReparte) = @ano
                        {1}                        
                        AND GDG.flagDivulgado = 'Y'
                        AND realizado IS NOT NULL 
                        AND auditado IS NOT NULL 
                        AND auditado > 0
                        {2}
                GROUP BY
                        GDG.idPublicacao, TPU.codTipoPublicacao, GPD.idTipoPonto, GDG.idPontoDistribuicao, GR.cod_region, GUC.cod_uf, GPD.idMunicipio, GPD.idZona
                ORDER BY
                        veiculo, descricaoTipoVeiculo, descricaoTipoPonto, idPontoDistribuicao, descricaoObservacao, descricaoRegiao, descricaoEstado, GLLCB2.municipio, descricaoZona;", 
                        restricaoPesquisa, restricaoPesquisa, strRestringeEstados);



                // Dapper's Query buffers by default, so all rows are read before the using block
                // disposes the connection. idsVeiculos is passed even when no clause uses it.
                return cn.Query<ListaVeiculosDetalhes>(sql, new { mes = filtros.periodo.mes, ano = filtros.periodo.ano, idsVeiculos = filtros.idsVeiculos });
            }
        }
    }
}
