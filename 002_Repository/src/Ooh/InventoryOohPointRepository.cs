/*
 * Supports field verification of scheduled points on the "OOH" SQL Server database. Get and Post
 * run the same query, built by CommandSQL, which lists one day's unverified schedule rows for the
 * given verifiers. Put records a single verification. It saves the uploaded images to disk under a
 * shared key and measures the distance between the point's stored coordinates and the user's. In
 * one transaction it then updates the schedule row and inserts an InventarioVerificado row. For
 * the Fornecedor profile it also fills the returned report with point details.
 */
using Dapper;
using Entities.Ooh;
using Repository.Common;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Entities._Enum;

namespace Repository.Ooh
{
    public class InventoryOohPointRepository
    {
        #region Get

        public IEnumerable<InventoryOohPoint> Get(FilterScheduleOoh filter)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string cmd = CommandSQL(filter);
                return connection.Query<InventoryOohPoint>(cmd).ToList();
            }
        }

        /// <summary>
        /// Identical to Get; both run CommandSQL with the same filter and return a list.
        /// </summary>
        public IEnumerable<InventoryOohPoint> Post(FilterScheduleOoh filter)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                string cmd = CommandSQL(filter);
                return connection.Query<InventoryOohPoint>(cmd).ToList();
            }
        }

        #endregion

        #region Put

        /// <summary>
        /// Builds the key from vehicle, point and schedule ids plus today's yyyyMMdd, for example
        /// "V5P12S30D" followed by the date digits. Each image file adds the time as HHmmssfff and
        /// ".jpg" to the key. Only the key is stored in ChaveImagem, so all images of one
        /// verification are found by that prefix.
        /// </summary>
        public async Task<InventoryOohReport> Put(InventoryOohPoint inventory)
        {
            string path = string.Empty;
            string imageFileName = string.Empty;
            string imageKey = $"V{inventory.IdVehicle}P{inventory.IdPointOoh}S{inventory.IdSchedule}D{DateTime.Now.ToString("yyyyMMdd")}";

            InventoryOohReport result = new InventoryOohReport();

            #region Gravando as imagens

            try
            {
                // A missing PathAppImgs setting leaves an empty path, which is passed as it stands
                // to SaveImage.
                path = ConfigurationManager.AppSettings["PathAppImgs"] ?? "";

                if (inventory.ImageBytes != null && inventory.ImageBytes.Count() > 0)
                {
                    foreach (var item in inventory.ImageBytes)
                    {
                        var time = DateTime.Now;
                        imageFileName = imageKey + time.ToString("HHmmssfff") + ".jpg";
                        await SaveImageCommon.SaveImage(path, imageFileName, item);
                    }
                }
                else
                {
                    // With no images, the key becomes null, and CommandInsertSchedule then writes
                    // NULL to ChaveImagem.
                    imageKey = null;
                }
            }
            catch
            {
                // An error while saving any image returns the new, empty report before any
                // database work, so no verification is recorded.
                return result;
            }

            #endregion

            #region Comandos SQL

            using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
            {
                try
                {
                    // Distance in metres between the point and the user. A null, empty or
                    // unparsable coordinate counts as 0, so missing user coordinates measure to
                    // latitude or longitude 0.
                    double radius = GetRadius(
                        ConvertLatOrLongToDouble(inventory.Lat),
                        ConvertLatOrLongToDouble(inventory.Long),
                        ConvertLatOrLongToDouble(inventory.UserLat),
                        ConvertLatOrLongToDouble(inventory.UserLong),
                        unit: "Me"
                        );

                    // Both commands are built before the connection opens. Each takes its own
                    // DateTime.Now, so the two timestamps can differ slightly.
                    string updateSchedule = CommandUpdateSchedule(inventory.IdSchedule, inventory.ValidateCampaign);

                    string insertInventory = CommandInsertSchedule(inventory, radius, imageKey);

                    #region Chama query

                    // The schedule row is updated only when there is a schedule. The insert below
                    // always runs, in the same transaction, so a failed insert leaves the schedule
                    // unchecked.
                    connection.Open();
                    IDbTransaction transaction = connection.BeginTransaction();

                    if (inventory.IdSchedule > 0)
                        connection.Execute(updateSchedule, transaction: transaction);

                    // Only Obs and the user coordinates are parameters here. Null user coordinates
                    // are stored as empty strings, although the radius treated them as 0.
                    connection.Execute(insertInventory, new
                    {
                        Obs = inventory.Obs,
                        UserLat = inventory.UserLat ?? string.Empty,
                        UserLong = inventory.UserLong ?? string.Empty
                    }, transaction);

                    transaction.Commit();

                    // Only the Fornecedor profile gets point details. Other profiles receive a
                    // report with just Result set. If no point row is found, GetMoreInformations
                    // returns null, the assignments below throw, and the catch returns a new empty
                    // report even though the transaction has already committed.
                    if (inventory.IdProfile.Equals((int)ProfileEnum.Fornecedor))
                    {
                        result = GetMoreInformations(inventory.IdPointOoh);

                        result.QttReport = inventory.Qtt;
                        result.Username = inventory.Username;
                        result.UserLat = inventory.UserLat;
                        result.UserLong = inventory.UserLong;
                        // Convert.ToInt32 rounds to the nearest metre, with halves going to the
                        // even number: 12.5 gives 12 and 13.5 gives 14.
                        result.Radius = Convert.ToInt32(radius);
                        result.Obs = inventory.Obs;
                        result.ValidateInventory = inventory.ValidateInventory;
                        // This time comes from the application clock when the report is built, not
                        // from the value written by the insert.
                        result.VerifiedDateInventory = DateTime.Now;
                    }

                    result.Result = true;

                    return result;

                    #endregion
                }
                catch
                {
                    // Result stays unset whenever the failure comes before it is assigned,
                    // including errors before the commit.
                    return result ?? new InventoryOohReport();
                }
            }

            #endregion
        }

        private double ConvertLatOrLongToDouble(string latOrLong)
        {
            try
            {
                // Keeps at most the first 10 characters, with a comma treated as a decimal point.
                // For example, "-23,5505199" becomes "-23.550519", read in any culture.
                return Convert.ToDouble(latOrLong.Replace(",", ".").Substring(0, Math.Min(10, latOrLong.Length)), CultureInfo.InvariantCulture);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Sets ValidaCampanha to 1 or 0 and stamps DataVerificacao. Once that date is set, both
        /// this repository's CommandSQL and the schedule repository's query leave the row out,
        /// since they require DataVerificacao IS NULL.
        /// </summary>
        private static string CommandUpdateSchedule(int idSchedule, bool validate)
        {
            int valid = validate ? 1 : 0;
            return string.Format(@"UPDATE 
                        [mooh].[dbo].[Programacao]
                    SET                                         
                        [ValidaCampanha] = {0}
                       ,[DataVerificacao] = '{1}'                                       
                    WHERE 
                        [IdProgramacao] = {2}", valid, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss tt"), idSchedule);
        }

        private static string CommandInsertSchedule(InventoryOohPoint inventory, double radius, string imageKey)
        {
            // Only Obs and the user coordinates are parameters. Every other value is placed into
            // the SQL text, the radius with a decimal point in any culture.
            string _imageKey = imageKey != null ? "'" + imageKey + "'" : "NULL";
            int validate = inventory.ValidateInventory ? 1 : 0;

            // IdProgramacao takes IdSchedule even when it is 0 and no schedule row was updated.
            // IdPlayerPontoOoh is written as the literal 1.
            return string.Format(@"INSERT INTO
                            [mooh].[dbo].[InventarioVerificado]
                            ([IdPontoOoh]
                            ,[IdVerificador]
                            ,[DataVerificacao]
                            ,[Telas]
                            ,[ValidaInventario]
                            ,[Observacao]
                            ,[UserLatitude]
                            ,[UserLongitude]
                            ,[Raio]
                            ,[ChaveImagem]
                            ,[IdProgramacao]
                            ,[IdPlayerPontoOoh])
                      VALUES                                         
                            ( {0}
                             ,{1}
                             ,'{2}'
                             ,{3}
                             ,{4}
                             ,@Obs
                             ,@UserLat
                             ,@UserLong
                             ,{5}
                             ,{6}
                             ,{7}
                             ,1);", inventory.IdPointOoh, inventory.IdUser, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss tt"),
            inventory.Qtt, validate, radius.ToString(CultureInfo.InvariantCulture), _imageKey, inventory.IdSchedule);
        }

        /// <summary>
        /// Runs on its own connection after the Put transaction has committed. It returns null when
        /// no point matches (FirstOrDefault) and an empty report when the query throws.
        /// </summary>
        private InventoryOohReport GetMoreInformations(int idPointOoh)
        {
            InventoryOohReport result = new InventoryOohReport();

            try
            {
                using (IDbConnection connection = BaseRepository.ConnectionSQL("OOH"))
                {
                    string cmd = string.Format(@"SELECT      
	                         V.[Descricao] AS Vehicle	          
	                        ,P.[Descricao] AS Point    
                            ,E.[Logradouro] AS Address
                            ,EPO.[Numero] AS Number   
	                        ,P.[Telas] AS Qtt                    											                       
                        FROM 
	                        [mooh].[dbo].[PontoOoh] P 
                        INNER JOIN 
                            [mooh].[dbo].[EnderecoPontoOoh] EPO ON EPO.[IdEnderecoPontoOoh] = P.[IdEnderecoPontoOoh]
                        INNER JOIN 
                            [mooh].[dbo].[Endereco] E ON E.[IdEndereco] = EPO.[IdEndereco]
                        INNER JOIN 
	                        [mooh].[dbo].[Veiculo] V ON V.[IdVeiculo] = P.[IdVeiculo]
                        WHERE               	                    
                            P.[IdPontoOoh] = {0};", idPointOoh);

                    return connection.Query<InventoryOohReport>(cmd).FirstOrDefault();
                }
            }
            catch
            {
                return result;
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Campaign true selects schedule rows that have a campaign (IS NOT NULL), and false
        /// selects those without. An IdCampaign above 0 narrows the rows to that campaign: with
        /// Campaign true and IdCampaign 8, the filter reads "IS NOT NULL AND PR.[IdCampanha] IN
        /// (8)". IdUser is placed inside IN (...) as it stands, and DateSchedule is cut to its day.
        /// </summary>
        private static string CommandSQL(FilterScheduleOoh filter)
        {
            string campaign = "";
            string idcampaign = "";

            if (filter.Campaign)
            {
                campaign = "NOT";
            }

            if (filter.IdCampaign > 0)
            {
                idcampaign = $"AND PR.[IdCampanha] IN ({filter.IdCampaign})";
            }

            // The verification join matches on schedule, point and verifier together. Because only
            // rows with no DataVerificacao are returned, the verification columns are usually
            // empty here.
            return string.Format(@"SELECT 
                         PR.[IdVerificador] AS IdUser
	                    ,U.[Nome] AS Username
					    ,P.[IdVeiculo] AS IdVehicle
					    ,V.[Descricao] AS Vehicle
	                    ,PR.[IdProgramacao] AS IdSchedule
                        ,PR.[IdCampanha] AS IdCampaign
	                    ,C.[Titulo] AS Campaign                
                        ,PR.[ValidaCampanha] AS ValidateCampaign
                        ,PR.[DataVerificacao] AS VerifiedDateSchedule	
					    ,PR.[IdPontoOoh] AS IdPointOoh
	                    ,P.[Descricao] AS Point    
                        ,P.[IdEnderecoPontoOoh] AS IdAddressPointOoh
                        ,E.[Logradouro] AS Address
                        ,EPO.[Numero] AS Number   
					    ,P.[Telas] AS Qtt                    											                       
	                    ,EPO.[Latitude] AS Lat
                        ,EPO.[Longitude] AS Long						
					    ,IV.[Observacao] AS Obs
                        ,IV.[UserLatitude] AS UserLat
                        ,IV.[UserLongitude] AS UserLong
					    ,IV.[DataVerificacao] AS VerifiedDateInventory
                        ,IV.[Raio] AS Radius
                        ,IV.[ChaveImagem] AS Image
                    FROM 
	                    [mooh].[dbo].[Programacao] PR
				    LEFT JOIN
					    [mooh].[dbo].[InventarioVerificado] IV ON IV.[IdProgramacao] = PR.[IdProgramacao] AND IV.[IdPontoOoh] = PR.[IdPontoOoh] AND IV.[IdVerificador] = PR.[IdVerificador]
                    LEFT JOIN 
	                    [mooh].[dbo].[Campanha] C ON C.[IdCampanha] = PR.[IdCampanha]
                    INNER JOIN 
	                    [mooh].[dbo].[PontoOoh] P ON P.[IdPontoOoh] = PR.[IdPontoOoh]
                    INNER JOIN 
	                    [mooh].[dbo].[Usuario] U ON U.[IdUsuario] = PR.[IdVerificador]
                    INNER JOIN 
                        [mooh].[dbo].[EnderecoPontoOoh] EPO ON EPO.[IdEnderecoPontoOoh] = P.[IdEnderecoPontoOoh]
                    INNER JOIN 
                        [mooh].[dbo].[Endereco] E ON E.[IdEndereco] = EPO.[IdEndereco]
				    INNER JOIN 
					    [mooh].[dbo].[Veiculo] V ON V.[IdVeiculo] = P.[IdVeiculo]
                    WHERE
                        PR.[IdVerificador] IN ({0})                    
	                    AND PR.[DataProgramacao] = '{1}'                    
                        AND PR.[IdCampanha] IS {2} NULL
                        {3}
                        AND PR.[DataVerificacao] IS NULL;", filter.IdUser, filter.DateSchedule.ToString("yyyy-MM-dd"), campaign, idcampaign);
        }

        /// <summary>
        /// Great-circle distance by the spherical law of cosines, with inputs in degrees. Example:
        /// two points 0.01 degrees of latitude apart on one meridian give an arc of 0.01 degrees,
        /// which is 0.6909 miles, 1.1119 km, or about 1111.9 m for "Me".
        /// </summary>
        private double GetRadius(double lat1, double lon1, double lat2, double lon2, string unit)
        {
            double theta = lon1 - lon2;
            double dist = Math.Sin(deg2rad(lat1)) * Math.Sin(deg2rad(lat2)) + Math.Cos(deg2rad(lat1)) * Math.Cos(deg2rad(lat2)) * Math.Cos(deg2rad(theta));

            // When the points are identical, rounding can push the cosine slightly above 1, so it
            // is capped at 1 before Acos, which would return NaN.
            dist = Math.Acos(Math.Min(dist, 1));

            dist = rad2deg(dist);

            // The arc in degrees times 60 gives nautical miles, and times 1.1515 gives statute
            // miles. An unit other than "K", "N" or "Me" returns miles.
            dist = dist * 60 * 1.1515;

            if (unit.Equals("K"))
            {
                dist = dist * 1.609344;
            }
            else if (unit.Equals("N"))
            {
                dist = dist * 0.8684;
            }
            else if (unit.Equals("Me"))
            {
                // "Me" turns miles into metres through kilometres, and Put always asks for this
                // unit.
                dist = (dist * 1.609344) * 1000;
            }

            return dist;
        }

        /// <summary>
        /// Degree and radian helpers used only by GetRadius.
        /// </summary>
        private double deg2rad(double deg)
        {
            return (deg * Math.PI / 180.0);
        }

        private double rad2deg(double rad)
        {
            return (rad / Math.PI * 180.0);
        }

        #endregion

    }
}
