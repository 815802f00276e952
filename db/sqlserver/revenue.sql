-- SQL Server database "revenue" (appSettings SQLServerRevenue, tag "REVENUE"): the tables and
-- columns that Common/RevenueCommon.cs and Revenue/WebsitesRevenueRepository.cs use. Money values
-- are REAL because the code sends and reads them as C# float.

CREATE TABLE [dbo].[ubc] (
    [idUbc] INT NOT NULL PRIMARY KEY,
    [startPeriod] DATETIME NOT NULL,
    [endPeriod] DATETIME NULL,
    [value] REAL NOT NULL
);

CREATE TABLE [dbo].[company_bonus] (
    [idCompanyBonus] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [idPlataform] INT NOT NULL,
    [idCompany] INT NOT NULL,
    [startPeriod] DATETIME NOT NULL,
    [endPeriod] DATETIME NULL,
    [value] REAL NULL,
    [prefixed] REAL NULL,
    [exchange] BIT NOT NULL DEFAULT (0),
    [obs] NVARCHAR(1000) NULL
);

CREATE TABLE [dbo].[company_range_vehicle] (
    [idCompanyRangeVehicle] INT NOT NULL PRIMARY KEY,
    [idPlataform] INT NOT NULL,
    [startPeriod] DATETIME NOT NULL,
    [endPeriod] DATETIME NULL,
    [vehicle] INT NOT NULL,
    [value] REAL NOT NULL
);

CREATE TABLE [dbo].[company_range_metric] (
    [idCompanyRangeMetric] INT NOT NULL PRIMARY KEY,
    [idPlataform] INT NOT NULL,
    [startPeriod] DATETIME NOT NULL,
    [endPeriod] DATETIME NULL,
    [range] INT NOT NULL,
    [metric] BIGINT NOT NULL,
    [value] REAL NOT NULL,
    [manHour] REAL NULL,
    [manHourSpecial] REAL NULL
);

CREATE TABLE [dbo].[contribution] (
    [idContribution] INT NOT NULL PRIMARY KEY,
    [contribution] NVARCHAR(100) NOT NULL,
    [description] NVARCHAR(500) NULL
);

CREATE TABLE [dbo].[company_contribution] (
    [idCompanyContribution] INT NOT NULL PRIMARY KEY,
    [idContribution] INT NOT NULL,
    [idPlataform] INT NOT NULL,
    [startPeriod] DATETIME NOT NULL,
    [endPeriod] DATETIME NULL,
    [value] REAL NOT NULL,
    [contributionOrder] INT NOT NULL
);

CREATE TABLE [dbo].[company_revenue_website] (
    [idCompany] INT NOT NULL,
    [periodRevenue] DATETIME NOT NULL,
    [periodAuditService] DATETIME NULL,
    [periodWebsiteBilled] DATETIME NULL,
    [periodRangeChanged] DATETIME NULL,
    [qttWebsites] INT NOT NULL,
    [rangePageViews] INT NOT NULL,
    [rangePageViewsBilled] INT NOT NULL,
    [pageViews] BIGINT NULL,
    [valuePageViews] REAL NOT NULL,
    [valuePageViewsBilled] REAL NOT NULL,
    [valueVehicle] REAL NOT NULL,
    [valueManHour] REAL NOT NULL,
    [valueTotal] REAL NOT NULL,
    [valueTotalBilled] REAL NOT NULL,
    [increase] BIT NULL,
    [bonus] NVARCHAR(200) NULL,
    [newWebsite] BIT NOT NULL
);
CREATE INDEX [IX_company_revenue_website_periodRevenue] ON [dbo].[company_revenue_website] ([periodRevenue], [idCompany]);
