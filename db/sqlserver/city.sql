-- SQL Server database "city": the one table that 002_Repository names in it,
-- [city].[dbo].[geo_city], joined from the webaudit connection by
-- Common/TotalviewDevicesCommon.cs on cod_IBGE = metrics_planner_web.idAdminAreaLevel2.

CREATE TABLE [dbo].[geo_city] (
    [cod_IBGE] INT NOT NULL PRIMARY KEY,
    [cod_regiao] INT NULL,
    [regiao] NVARCHAR(50) NULL,
    [cod_estado] INT NULL,
    [estado] NVARCHAR(50) NULL
);
