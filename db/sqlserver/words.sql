-- SQL Server database "words" (appSettings SQLServerWords, tag DataBase.WORDS): the tables and
-- columns that 002_Repository/src/Words/WordsRepository.cs uses. IdOrder and IdWeeklyOrder are
-- GUIDs that the code sends both as Guid parameters and as text, and reads into strings: they
-- are kept as CHAR(36).

CREATE TABLE [dbo].[Buyer] (
    [IdCompany] INT NOT NULL,
    [Company] NVARCHAR(200) NULL,
    [IdUser] INT NOT NULL,
    [Username] NVARCHAR(200) NULL,
    [Email] NVARCHAR(200) NULL,
    [Permission] BIT NULL,
    [DateRequest] DATETIME NULL,
    [DatePermission] DATETIME NULL,
    PRIMARY KEY ([IdCompany], [IdUser])
);

CREATE TABLE [dbo].[Order] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdOrder] CHAR(36) NOT NULL,
    [IdCompany] INT NOT NULL,
    [Company] NVARCHAR(200) NULL,
    [IdBuyer] INT NOT NULL,
    [Buyer] NVARCHAR(200) NULL,
    [IdRequester] INT NULL,
    [Description] NVARCHAR(500) NULL,
    [OrderDateTime] DATETIME NOT NULL,
    [IsWeekly] BIT NOT NULL DEFAULT (0),
    [IsNew] BIT NOT NULL DEFAULT (0),
    [Confirmation] BIT NOT NULL DEFAULT (0),
    [Cancel] BIT NOT NULL DEFAULT (0),
    [QttUpdate] INT NOT NULL DEFAULT (0),
    [LastUpdate] DATETIME NULL,
    -- 0 while an update waits to be run (UpdateCompletelyOrder sets it), 1 otherwise: a new order has none.
    [RunLastUpdate] BIT NOT NULL DEFAULT (1)
);
CREATE UNIQUE INDEX [IX_Order_IdOrder] ON [dbo].[Order] ([IdOrder]);

CREATE TABLE [dbo].[WeeklyOrder] (
    [Id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdOrder] CHAR(36) NOT NULL,
    [IdWeeklyOrder] CHAR(36) NOT NULL,
    [IdWeek] INT NOT NULL,
    [StartPeriod] DATETIME NOT NULL,
    [EndPeriod] DATETIME NOT NULL,
    [Words] NVARCHAR(MAX) NULL,
    [StopWords] NVARCHAR(MAX) NULL,
    [Executed] BIT NOT NULL DEFAULT (0),
    [RunNextHour] BIT NOT NULL DEFAULT (0),
    [RunReprocess] BIT NOT NULL DEFAULT (0),
    [RunStartDateTime] DATETIME NULL,
    [RunEndDateTime] DATETIME NULL
);
CREATE INDEX [IX_WeeklyOrder_IdOrder] ON [dbo].[WeeklyOrder] ([IdOrder]);

CREATE TABLE [dbo].[Permission] (
    [IdOrder] CHAR(36) NOT NULL,
    [IdCompany] INT NOT NULL,
    [IdUser] INT NOT NULL
);
CREATE INDEX [IX_Permission_IdOrder] ON [dbo].[Permission] ([IdOrder]);

CREATE TABLE [dbo].[Word] (
    [IdOrder] CHAR(36) NOT NULL,
    [Word] NVARCHAR(200) NOT NULL,
    [LastUpdate] DATETIME NOT NULL
);
CREATE INDEX [IX_Word_IdOrder] ON [dbo].[Word] ([IdOrder]);

CREATE TABLE [dbo].[StopWord] (
    [IdOrder] CHAR(36) NOT NULL,
    [StopWord] NVARCHAR(200) NOT NULL,
    [LastUpdate] DATETIME NOT NULL
);
CREATE INDEX [IX_StopWord_IdOrder] ON [dbo].[StopWord] ([IdOrder]);

CREATE TABLE [dbo].[TypePurchase] (
    [IdPurchaseType] INT NOT NULL PRIMARY KEY,
    [PurchaseType] NVARCHAR(50) NOT NULL
);

CREATE TABLE [dbo].[Purchase] (
    [IdPurchaseType] INT NOT NULL,
    [DateTimePurchase] DATETIME NOT NULL,
    [IdBuyer] INT NOT NULL,
    [Buyer] NVARCHAR(200) NULL,
    [IdCompany] INT NOT NULL,
    [Company] NVARCHAR(200) NULL,
    [IdOrder] CHAR(36) NOT NULL,
    [IdWeeklyOrder] CHAR(36) NULL,
    [Description] NVARCHAR(500) NULL,
    [QttWords] INT NOT NULL,
    [Words] NVARCHAR(MAX) NULL,
    [Amount] DECIMAL(18,4) NOT NULL,
    [Billed] BIT NOT NULL DEFAULT (0),
    [LastUpdate] DATETIME NULL
);
CREATE INDEX [IX_Purchase_IdOrder] ON [dbo].[Purchase] ([IdOrder]);

CREATE TABLE [dbo].[TypeDevice] (
    [IdDeviceType] INT NOT NULL PRIMARY KEY,
    [Device] NVARCHAR(50) NOT NULL
);

CREATE TABLE [dbo].[TypeDayPart] (
    [IdDayPartType] INT NOT NULL PRIMARY KEY,
    [DayPart] NVARCHAR(50) NOT NULL
);

CREATE TABLE [dbo].[MetricsTotal] (
    [IdWeeklyOrder] CHAR(36) NOT NULL,
    [IdDeviceType] INT NOT NULL,
    [PageViews] BIGINT NOT NULL,
    [UniqueBrowsers] BIGINT NOT NULL,
    [Sessions] BIGINT NOT NULL
);
CREATE INDEX [IX_MetricsTotal_IdWeeklyOrder] ON [dbo].[MetricsTotal] ([IdWeeklyOrder]);

CREATE TABLE [dbo].[MetricsMap] (
    [IdWeeklyOrder] CHAR(36) NOT NULL,
    [Word] NVARCHAR(200) NOT NULL,
    [IdDeviceType] INT NOT NULL,
    [CountryShortName] NVARCHAR(10) NULL,
    [IdAdminAreaLevel1] NVARCHAR(10) NULL,
    [IdAdminAreaLevel2] NVARCHAR(20) NULL,
    [IdAdminAreaLevel3] NVARCHAR(20) NULL,
    [PageViews] BIGINT NOT NULL,
    [UniqueBrowsers] BIGINT NOT NULL,
    [Sessions] BIGINT NOT NULL
);
CREATE INDEX [IX_MetricsMap_IdWeeklyOrder] ON [dbo].[MetricsMap] ([IdWeeklyOrder]);

CREATE TABLE [dbo].[MetricsWordCloud] (
    [IdWeeklyOrder] CHAR(36) NOT NULL,
    [Word] NVARCHAR(200) NOT NULL,
    [WordCloud] NVARCHAR(200) NOT NULL,
    [PageViews] BIGINT NOT NULL
);
CREATE INDEX [IX_MetricsWordCloud_IdWeeklyOrder] ON [dbo].[MetricsWordCloud] ([IdWeeklyOrder]);

CREATE TABLE [dbo].[MetricsWebsite] (
    [IdWeeklyOrder] CHAR(36) NOT NULL,
    [Word] NVARCHAR(200) NOT NULL,
    [IdWebsite] INT NOT NULL,
    [PageViews] BIGINT NOT NULL,
    [UniqueBrowsers] BIGINT NOT NULL,
    [Sessions] BIGINT NOT NULL
);
CREATE INDEX [IX_MetricsWebsite_IdWeeklyOrder] ON [dbo].[MetricsWebsite] ([IdWeeklyOrder]);

CREATE TABLE [dbo].[MetricsDayPart] (
    [IdWeeklyOrder] CHAR(36) NOT NULL,
    [Word] NVARCHAR(200) NOT NULL,
    [HourDay] INT NOT NULL,
    [IdDayPartType] INT NOT NULL,
    [IdDeviceType] INT NOT NULL,
    [PageViews] BIGINT NOT NULL,
    [UniqueBrowsers] BIGINT NOT NULL,
    [Sessions] BIGINT NOT NULL
);
CREATE INDEX [IX_MetricsDayPart_IdWeeklyOrder] ON [dbo].[MetricsDayPart] ([IdWeeklyOrder]);

CREATE TABLE [dbo].[MetricsDaily] (
    [IdWeeklyOrder] CHAR(36) NOT NULL,
    [Word] NVARCHAR(200) NOT NULL,
    [DateTag] DATETIME NOT NULL,
    [PageViews] BIGINT NOT NULL,
    [UniqueBrowsers] BIGINT NOT NULL,
    [Sessions] BIGINT NOT NULL
);
CREATE INDEX [IX_MetricsDaily_IdWeeklyOrder] ON [dbo].[MetricsDaily] ([IdWeeklyOrder]);

CREATE TABLE [dbo].[MetricsUrl] (
    [IdWeeklyOrder] CHAR(36) NOT NULL,
    [Word] NVARCHAR(200) NOT NULL,
    [Title] NVARCHAR(500) NULL,
    [Url] NVARCHAR(1000) NOT NULL,
    [PageViews] BIGINT NOT NULL,
    [UniqueBrowsers] BIGINT NOT NULL,
    [Sessions] BIGINT NOT NULL
);
CREATE INDEX [IX_MetricsUrl_IdWeeklyOrder] ON [dbo].[MetricsUrl] ([IdWeeklyOrder]);
