/*
 * Reads per-website audience totals for one device type in the month that ends the filter period,
 * broken down by region, state and country/state code. It connects to the "WEB" server key and
 * maps each row into ListaVeiculosTotalview. All rows are typed as digital format (id 2).
 */
using Dapper;
using Entities._Shared;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Repository.Common
{
    public static class TotalviewDevicesCommon
    {
        public static IEnumerable<ListaVeiculosTotalview> GetListaVeiculosDevicesTotalview(Filtros filtros, int idDeviceType)
        {
            using (IDbConnection cn = BaseRepository.ConnectionSQL("WEB"))
            {
                cn.Open();

                // Rows whose city code matches no entry in geo_city fall back to region 6
                // "Internacional" and state 0. Rows outside BR get paisUf 'br-in', while BR rows
                // use idAdminAreaLevel1. The CASE is repeated in GROUP BY so that uniqueBrowser is
                // summed per that same key.
                SqlCommand cmd = new SqlCommand(@"SELECT 
                    MPW.idWebsite AS idVeiculo, 
                    W.brand AS veiculo,
                    2 AS idTipoFormato,       
                    'Digital' AS descricaoTipoFormato,                            
                    ISNULL(CGC.cod_regiao,6) AS idRegiao,
                    ISNULL(CGC.regiao,'Internacional') AS descricaoRegiao,
                    ISNULL(CGC.cod_estado,0) AS idEstado,
                    ISNULL(CGC.estado,'Internacional') AS descricaoEstado,
                    (CASE MPW.countryShortName
		                WHEN 'BR' THEN idAdminAreaLevel1 
		                ELSE 'br-in'
	                END) AS paisUf,                            
                    SUM(uniqueBrowser) AS metrica
                 FROM 
	                dbo.metrics_planner_web MPW
                 INNER JOIN
	                dbo.website W ON W.idWebsite = MPW.idWebsite
                 LEFT JOIN
	                city.dbo.geo_city CGC ON CGC.cod_IBGE = MPW.idAdminAreaLevel2
                 WHERE 
                    MPW.idInstitute = 1	                
                    AND MPW.lastDay = @lastDay                  
                    AND MPW.idWeek IS NULL 
	                AND MPW.idDeviceType = @idDeviceType                    
                 GROUP BY
	                MPW.idWebsite, 
	                W.brand, 
	                CGC.cod_regiao, 
	                CGC.regiao, 
	                CGC.cod_estado, 
	                CGC.estado,
	                CASE MPW.countryShortName
		                WHEN 'BR' THEN idAdminAreaLevel1 
		                ELSE 'br-in'
	                END", (SqlConnection)cn);

                // The month is matched by its last day, sent as text in yyyy-MM-dd form, and only
                // monthly rows are read, because weekly rows have a non-null idWeek.
                cmd.Parameters.AddWithValue("@lastDay", RevenueCommon.GetLastDayOfMonth(filtros.periodo.completo).ToString("yyyy-MM-dd"));
                cmd.Parameters.AddWithValue("@idDeviceType", idDeviceType);

                cmd.CommandTimeout = 600;

                // ToList reads all rows while the connection is still open inside the using block.
                // Each column is converted through its text form, so a NULL metrica sum would fail
                // float.Parse.
                return (from p in cmd.ExecuteReader().Cast<IDataRecord>()
                        select new ListaVeiculosTotalview()
                        {
                            idVeiculo = int.Parse(p["idVeiculo"].ToString()),
                            veiculo = p["veiculo"].ToString(),
                            idTipoFormato = int.Parse(p["idTipoFormato"].ToString()),
                            descricaoTipoFormato = p["descricaoTipoFormato"].ToString(),
                            idRegiao = int.Parse(p["idRegiao"].ToString()),
                            descricaoRegiao = p["descricaoRegiao"].ToString(),
                            idEstado = int.Parse(p["idEstado"].ToString()),
                            descricaoEstado = p["descricaoEstado"].ToString(),
                            paisUf = p["paisUf"].ToString(),
                            metrica = float.Parse(p["metrica"].ToString())
                        }).ToList();
            }
        }
    }
}
