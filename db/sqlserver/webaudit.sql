-- SQL Server database "webaudit" (appSettings SQLServerWeb, tags "WEB" and DataBase.WEB): the
-- tables and columns that 002_Repository uses (Common/RevenueCommon, Common/TotalviewDevicesCommon,
-- Revenue/WebsitesRevenueRepository, Totalview/PeriodoDivulgadoRepository, Words geo lists,
-- _Shared/VeiculosAuditadosRepository). TotalviewDevicesCommon also joins [city].[dbo].[geo_city]
-- (city.sql).

CREATE TABLE [dbo].[company] (
    [idCompany] INT NOT NULL PRIMARY KEY,
    [idInstitute] INT NOT NULL,
    [company] NVARCHAR(200) NOT NULL,
    [corporateName] NVARCHAR(200) NULL,
    [address] NVARCHAR(200) NULL,
    [city] NVARCHAR(100) NULL,
    [state] NVARCHAR(50) NULL,
    [idGeoCountry] INT NULL,
    [postCode] NVARCHAR(20) NULL,
    [phone] NVARCHAR(50) NULL,
    [email] NVARCHAR(200) NULL,
    [json] NVARCHAR(MAX) NULL
);

CREATE TABLE [dbo].[website_status] (
    [idWebsiteStatus] INT NOT NULL PRIMARY KEY
);

CREATE TABLE [dbo].[website] (
    [idWebsite] INT NOT NULL PRIMARY KEY,
    [idCompany] INT NOT NULL,
    [idWebsiteStatus] INT NOT NULL,
    [brand] NVARCHAR(200) NULL,
    [website] NVARCHAR(500) NULL,
    [logo] NVARCHAR(500) NULL
);
CREATE INDEX [IX_website_idCompany] ON [dbo].[website] ([idCompany]);

CREATE TABLE [dbo].[metrics_audit_web_certified] (
    [idWebsite] INT NOT NULL,
    [lastDay] DATETIME NOT NULL,
    [idWeek] INT NULL,
    [pageView] BIGINT NOT NULL
);
CREATE INDEX [IX_metrics_audit_web_certified_lastDay] ON [dbo].[metrics_audit_web_certified] ([lastDay], [idWebsite]);

CREATE TABLE [dbo].[metrics_planner_web] (
    [idWebsite] INT NOT NULL,
    [idInstitute] INT NOT NULL,
    [lastDay] DATETIME NOT NULL,
    [idWeek] INT NULL,
    [idDeviceType] INT NOT NULL,
    [countryShortName] NVARCHAR(10) NULL,
    [idAdminAreaLevel1] NVARCHAR(10) NULL,
    [idAdminAreaLevel2] NVARCHAR(20) NULL,
    [uniqueBrowser] BIGINT NOT NULL
);
CREATE INDEX [IX_metrics_planner_web_lastDay] ON [dbo].[metrics_planner_web] ([lastDay], [idDeviceType]);

CREATE TABLE [dbo].[management_status] (
    [idInstitute] INT NOT NULL,
    [lastDay] DATETIME NOT NULL,
    [idWeek] INT NULL,
    [flagProduction] BIT NOT NULL
);

CREATE TABLE [dbo].[geo_country] (
    [countryShortName] NVARCHAR(10) NOT NULL PRIMARY KEY,
    [countryLongName] NVARCHAR(100) NOT NULL
);

CREATE TABLE [dbo].[geo_admin_area_level_1] (
    [idAdminAreaLevel1] NVARCHAR(10) NOT NULL PRIMARY KEY,
    [adminAreaLevel1LongName] NVARCHAR(100) NOT NULL
);

CREATE TABLE [dbo].[geo_admin_area_level_2] (
    [idAdminAreaLevel2] NVARCHAR(20) NOT NULL PRIMARY KEY,
    [countryShortName] NVARCHAR(10) NULL,
    [idAdminAreaLevel1] NVARCHAR(10) NULL,
    [adminAreaLevel1ShortName] NVARCHAR(10) NULL,
    [adminAreaLevel1LongName] NVARCHAR(100) NULL,
    [adminAreaLevel2LongName] NVARCHAR(100) NULL,
    [idAdminAreaLevel3] NVARCHAR(20) NULL
);
