/*
 * Gathers audited outlets from three databases into one list: active publications from MySQL, then
 * active websites and active streaming channels from two SQL Server connections. Each query
 * aliases its columns to the same names so Dapper maps every row onto VeiculosAuditados.
 * Connections are opened one after another and each is disposed before the next opens. The merged
 * list is sorted by company name.
 */
using Dapper;
using Entities._Shared;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository._Shared
{
    public class VeiculosAuditadosRepository
    {
        /// <summary>
        /// Runs the three queries in turn and appends their rows. If any query throws, the
        /// exception propagates and nothing is returned.
        /// </summary>
        public IEnumerable<VeiculosAuditados> Get(bool comEdicaoDigital = false )
        {
            // Comma-separated type codes spliced straight into the NOT IN clause. It must stay a
            // list of integer literals, or the SQL breaks.
            var tiposPublicacaoExcluidos = "3,4,5,6,7,8,11";
            // Passing true drops code 11 from the exclusion list, so publications of that type are
            // returned too.
            if(comEdicaoDigital == true)
            {
                tiposPublicacaoExcluidos = "3,4,5,6,7,8";
            }

            var resut = new List<VeiculosAuditados>();

            using (IDbConnection db = BaseRepository.ConnectionMySQL())
            {
                // Every alias must match a VeiculosAuditados property for Dapper to fill it. ORDER
                // BY 2 sorts by the empresa column, but the final OrderBy re-sorts the merged list
                // anyway.
                string sql = $@"SELECT SQL_CACHE 
                           FI.codFiliado AS idEmpresa,
                           FI.nomeFiliado AS empresa,
                           P.codPublicacao AS idVeiculo,
                           P.nomePublicacao AS veiculo,
                           P.codCirculacao AS idProduto,
                           P.codTipoPublicacao AS idTipoVeiculo,
                           TPU.descricaoCodTipoPublicacao AS descricaoTipoVeiculo,
                           TP.descricaoTipoPeriodicidade AS periodicidade ,
                           GL.municipio AS cidadeVeiculo,
                           FI.site AS website
                    FROM 
                          publicacao as P 
                    INNER JOIN 
                          filiado_impresso FI ON FI.codFiliado = P.codFiliado
                    INNER JOIN 
                          geo_lat_long_city_br AS GL ON GL.cod_municipio = P.codCidadeSede AND GL.cod_uf = P.codUfSede
                    INNER JOIN 
                          tipo_periodicidade as TP ON TP.codTipoPeriodicidade = P.codtipoPeriodicidade      
                    INNER JOIN 
                          tipo_publicacao as TPU ON TPU.codTipoPublicacao = P.codTipoPublicacao
                    WHERE 
                          P.status = 'A'
                          AND P.codTipoPublicacao NOT IN ({tiposPublicacaoExcluidos})                    
                    ORDER BY 
                          2;";

                resut = db.Query<VeiculosAuditados>(sql).ToList();
            }

            using (IDbConnection db = BaseRepository.ConnectionSQL("WEB")) 
            {
                // Product and type ids, type description and periodicity are literals here, so
                // website rows have the same columns as publication rows.
                string sql = $@"SELECT 
                       C.[idCompany] AS idEmpresa
                      ,C.[company] AS empresa
                      ,W.[idWebsite] AS idVeiculo
                      ,W.[brand] AS veiculo
                      ,7 AS idProduto
                      ,10 AS idTipoVeiculo
                      ,'Website' AS descricaoTipoVeiculo
                      ,'Diária' AS periodicidade
                      ,C.[city] AS cidadeVeiculo
                      ,W.[website] AS website      
                    FROM 
	                    [webaudit].[dbo].[website] W
                    INNER JOIN
	                    [webaudit].[dbo].[company] C ON C.[idCompany] = W.[idCompany]
                    WHERE
                        C.[idInstitute] = 1	                    
                        AND W.[idWebsiteStatus] = 1;";
                resut.AddRange(db.Query<VeiculosAuditados>(sql).ToList());

            }

            using (IDbConnection db = BaseRepository.ConnectionSQL("STREAMING"))
            {
                // Only channels with Ativo = 1 are kept. Like the website query, it fills the
                // fixed fields with literals.
                string sql = $@"SELECT 
                       E.[idFiliado] AS idEmpresa
                      ,E.[RazaoSocial] AS empresa
                      ,C.[idCanal] AS idVeiculo
                      ,C.[NomeCanal] AS veiculo
                      ,13 AS idProduto
                      ,16 AS idTipoVeiculo
                      ,'Streaming' AS descricaoTipoVeiculo
                      ,'Diária' AS periodicidade
                      ,E.[cidade] AS cidadeVeiculo
                      ,E.[Website] AS website      
                    FROM 
	                    [streaming].[dbo].[Empresa] E
                    INNER JOIN
	                    [streaming].[dbo].[Canal] C ON C.[IdFiliado] = E.[IdFiliado]
                    WHERE                  
                        C.[Ativo] = 1;";
                resut.AddRange(db.Query<VeiculosAuditados>(sql).ToList());

            }

            // OrderBy is stable. For a company that has both a publication and a website, the
            // MySQL row stays ahead of the website row.
            return resut.OrderBy(a=>a.empresa);
        }
    }
}
