/*
 * Supplies the vehicle lists and monthly certificate lists for several platforms. Platform 12 is
 * read from the STREAMING connection. Platforms 3, 4 and 6 are read from MySQL, and a switch picks
 * one query for each. FetchListVehicles produces the IdVehicle values that callers pass back to
 * FetchListCertificates as idsVehicles. The certificate queries build the certificate file name in
 * SQL.
 */
using Dapper;
using Entities._Shared;
using Entities._Shared.Menu;
using Entities.Certificates;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Repository.Certificates
{
    public class CertificatesRepository
    {
        /// <summary>
        /// Returns IdVehicle/Vehicle pairs for the platform. Each branch materialises the rows with
        /// ToList before the connection is disposed.
        /// </summary>
        public async Task<IEnumerable<VehiclesCertified>> FetchListVehicles(int idPlataform)
        {
            if (idPlataform == 12)
            {
                using (IDbConnection connection = BaseRepository.ConnectionSQL("STREAMING"))
                {
                    // Every Canal row is returned, with no filter and no ordering.
                    var sql = @"SELECT 
                       C.[IdCanal] AS IdVehicle
                      ,C.[NomeCanal] AS Vehicle   
                    FROM 
	                    [streaming].[dbo].[Canal] C;";

                    return (await connection.QueryAsync<VehiclesCertified>(sql)).ToList();
                }
            }
            else
            {
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    string sql = string.Empty;

                    switch (idPlataform)
                    {
                        case 3:
                            // Lists publications whose circulation code is 8, ordered by name.
                            sql = @"SELECT 
                                     codPublicacao AS IdVehicle
                                    ,nomePublicacao AS Vehicle
                               FROM 
                                    publicacao as P
                               INNER JOIN 
                                    circulacao as C ON P.codCirculacao = C.codCirculacao 
                               WHERE 
                                    C.codCirculacao = 8 
                               ORDER BY 
                                    nomePublicacao;";
                            break;
                        case 4:
                            // Lists websites that are active (flag_status 'Y') and not on stand-by
                            // (flag_stand_by 'N').
                            sql = @"SELECT 
                                     cod_filiado AS IdVehicle
                                    ,exibicao AS Vehicle
                               FROM 
                                    website
                               WHERE 
                                    flag_status = 'Y' AND flag_stand_by = 'N'
                               ORDER BY 
                                    exibicao;";
                            break;
                        case 6:
                            // Same shape as case 3, but filtered on circulation code 12.
                            sql = @"SELECT 
                                     codPublicacao AS IdVehicle
                                    ,nomePublicacao AS Vehicle
                               FROM 
                                    publicacao as P
                               INNER JOIN 
                                    circulacao as C ON P.codCirculacao = C.codCirculacao 
                               WHERE 
                                    C.codCirculacao = 12 
                               ORDER BY 
                                    nomePublicacao;";

                            break;
                    }

                    return (await connection.QueryAsync<VehiclesCertified>(sql)).ToList();
                }
            }



        }

        /// <summary>
        /// Returns rows of vehicle name, period and certificate file name for the selected vehicle
        /// ids. A null or empty id array returns null without opening a connection.
        /// </summary>
        public async Task<IEnumerable<Entities.Certificates.Certificates>> FetchListCertificates(int idPlataform, string[] idsVehicles)
        {
            if (idsVehicles == null || idsVehicles.Count() == 0)
                return null;

            if (idPlataform == 12)
            {
                using (IDbConnection connection = BaseRepository.ConnectionSQL("STREAMING"))
                {
                    // Keeps only approved reports (Aprovado = 1) of report type 7. Channels are
                    // joined through IdCanalYouTube, while the caller's ids are matched on
                    // IdCanal.
                    var sql = @"SELECT 
	                        C.[NomeCanal] AS Vehicle
	                        ,A.[Periodo] AS Period
	                        ,AR.LinkRelatorio AS Certificate
                        FROM 
	                        [streaming].[dbo].[AuditoriaRelatorio] AR
                        INNER JOIN 
	                        [streaming].[dbo].[Auditoria] A ON A.IdAuditoria = AR.IdAuditoria
                        INNER JOIN 
	                        [streaming].[dbo].[Canal] C ON C.IdCanalYouTube = A.IdCanalYouTube
                        WHERE 
                          IdTipoRelatorio = 7
                          AND C.IdCanal IN @ids
                          AND AR.Aprovado = 1;";

                    // Dapper expands `IN @ids` into one parameter per array element, so the ids
                    // never appear in the SQL text.
                    return (await connection.QueryAsync<Entities.Certificates.Certificates>(sql, new { ids = idsVehicles })).ToList();
                }
            }
            else
            {
                using (IDbConnection connection = BaseRepository.ConnectionMySQL())
                {
                    string sql = string.Empty;

                    switch (idPlataform)
                    {
                        case 3:
                            // Period is the first day of the row's month, built from ano and mes
                            // with STR_TO_DATE. The file name pads the month to two digits ahead
                            // of the year, so mes 3 gives "03" followed by the year and mes 11
                            // gives "11". Only rows with auditado set are included.
                            sql = @"SELECT DISTINCT
                                     P.nomePublicacao AS Vehicle
                                    ,STR_TO_DATE(CONCAT(G.ano,'-',G.mes,'-',1), '%Y-%c-%e') AS Period
                                    ,CAST(CONCAT('CDG_',IF (G.mes < 10, CONCAT(0,G.mes,G.ano),  CONCAT(G.mes,G.ano)),'_', G.idPublicacao,'.pdf') AS CHAR) AS Certificate
                               FROM 
                                    gra_dados_gratuito_planner G
                               INNER JOIN
                                    publicacao as P ON P.codPublicacao = G.idPublicacao
                               WHERE 
                                    G.auditado IS NOT NULL 
                                    AND G.idPublicacao IN @ids
                               ORDER BY 
                                    Period DESC;";
                            break;
                        case 4:

                            // Restricts to monthly rows (semana_ano IS NULL) that have production
                            // metrics (flag_producao 'Y') in the same month and year, and to
                            // periods before a fixed cut-off. GROUP BY folds several matching
                            // metric rows for one site and month into one row. The file name has
                            // the form certificado_<cod_filiado>_<ano>_<two-digit month>.pdf.
                            sql = @"SELECT 
                                     W.exibicao AS Vehicle 
                                    ,STR_TO_DATE(CONCAT(DC.ano,'-',DC.mes,'-',1), '%Y-%c-%e') AS Period
                                    ,CAST(CONCAT('certificado_', DC.cod_filiado, '_', DC.ano, '_', IF (DC.mes < 10, CONCAT(0,DC.mes), DC.mes), '.pdf') AS CHAR) AS Certificate
                               FROM 
                                    dados_complementares DC
                               INNER JOIN 
                                    website W ON W.cod_filiado = DC.cod_filiado
                               INNER JOIN 
                                    metricas_certificadas MC ON MC.cod_filiado = DC.cod_filiado 
                                    AND MONTH(MC.data) = DC.mes
                                    AND YEAR(MC.Data) = DC.ano
                               WHERE 
                                    MC.flag_producao = 'Y' 
                                    AND W.cod_filiado IN @ids
                                    AND DC.semana_ano IS NULL 
                                    AND STR_TO_DATE(CONCAT(DC.ano,'-',DC.mes,'-',1), '%Y-%c-%e') < '2017-04-01'
                               GROUP BY 
                                    DC.cod_filiado, DC.ano, DC.mes 
                               ORDER BY 
                                    Period DESC;";
                            break;
                        case 6:
                            // Same period and file-name pattern as case 3 but with the CDOOH_
                            // prefix, and limited to rows with divulgado 'S'.
                            sql = @"SELECT DISTINCT
                                     P.nomePublicacao AS Vehicle
                                    ,STR_TO_DATE(CONCAT(O.ano,'-',O.mes,'-',1), '%Y-%c-%e') AS Period
                                    ,CAST(CONCAT('CDOOH_',IF (O.mes < 10, CONCAT(0,O.mes,O.ano),  CONCAT(O.mes,O.ano)),'_', O.idPublicacao, '.pdf') AS CHAR) AS Certificate
                               FROM 
                                    ooh_certificado O
                               INNER JOIN
                                    publicacao as P ON P.codPublicacao = O.idPublicacao
                               WHERE 
                                    O.divulgado = 'S'
                                    AND O.idPublicacao IN @ids
                               ORDER BY 
                                    Period DESC;";

                            break;
                    }

                    // Every MySQL branch sorts by Period DESC, so the newest certificates come
                    // first.
                    return (await connection.QueryAsync<Entities.Certificates.Certificates>(sql, new { ids = idsVehicles })).ToList();
                }
            }

        }


    }
}
