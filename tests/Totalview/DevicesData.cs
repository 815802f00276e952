/*
 * Seeds the web metrics database for the device-list tests. It deletes website 91201's metric,
 * website and city rows and then inserts them again, so each run starts from the same rows
 * whatever earlier runs left.
 */
namespace Tests.Totalview
{
    /// <summary>Website 91201 with March 2023 unique browsers on desktop (2), smartphone (3) and tablet (4): two rows of a known
    /// city, two abroad, and rows another week, month or institute.</summary>
    public static class DevicesData
    {
        public static void Seed()
        {
            Db.Sql("WEB", "DELETE FROM [dbo].[metrics_planner_web] WHERE [idWebsite] = 91201");
            Db.Sql("WEB", "DELETE FROM [dbo].[website] WHERE [idWebsite] = 91201");
            Db.Sql("WEB", "DELETE FROM [city].[dbo].[geo_city] WHERE [cod_IBGE] = 91201");
            Db.Sql("WEB", "INSERT INTO [dbo].[website] ([idWebsite], [idCompany], [idWebsiteStatus], [brand]) VALUES (91201, 91201, 1, N'Site 912')");
            // The city row shares code 91201 with the Brazilian rows' idAdminAreaLevel2 and
            // carries state code 35, which is the idEstado the device lists answer for br-sp.
            Db.Sql("WEB", "INSERT INTO [city].[dbo].[geo_city] ([cod_IBGE], [cod_regiao], [regiao], [cod_estado], [estado]) VALUES (91201, 3, N'Sudeste', 35, N'São Paulo')");
            // Desktop rows in br-sp sum to 100 + 50 = 150 and the rows abroad to 20 + 5 = 25. Each
            // 999 row differs from a counted row only in week, day or institute, so a total that
            // holds 999 has let one of them in.
            Db.Sql("WEB", @"INSERT INTO [dbo].[metrics_planner_web] ([idWebsite], [idInstitute], [lastDay], [idWeek], [idDeviceType], [countryShortName], [idAdminAreaLevel1], [idAdminAreaLevel2], [uniqueBrowser]) VALUES
                (91201, 1, '2023-03-31', NULL, 2, 'BR', 'br-sp', '91201', 100), (91201, 1, '2023-03-31', NULL, 2, 'BR', 'br-sp', '91201', 50),
                (91201, 1, '2023-03-31', NULL, 2, 'US', 'us-ca', '99999', 20), (91201, 1, '2023-03-31', NULL, 2, 'AR', NULL, NULL, 5),
                (91201, 1, '2023-03-31', 13, 2, 'BR', 'br-sp', '91201', 999), (91201, 1, '2023-02-28', NULL, 2, 'BR', 'br-sp', '91201', 999),
                (91201, 2, '2023-03-31', NULL, 2, 'BR', 'br-sp', '91201', 999), (91201, 1, '2023-03-31', NULL, 3, 'BR', 'br-sp', '91201', 60),
                (91201, 1, '2023-03-31', NULL, 4, 'BR', 'br-sp', '91201', 40)");
        }
    }
}
