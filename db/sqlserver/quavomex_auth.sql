-- SQL Server database "quavomex_auth" (appSettings SQLServerAuth, tag "AUTH"): the tables and
-- columns that Account, Area, Menu, Users and _Shared (Profile, User) repositories use. Columns
-- that the code names unqualified in joins (description, uri, idParent, idUser, idSystem) exist
-- in one of the joined tables only.

CREATE TABLE [dbo].[system] (
    [id] INT NOT NULL PRIMARY KEY,
    [description] NVARCHAR(100) NOT NULL,
    [url] NVARCHAR(200) NULL,
    [hashKey] NVARCHAR(200) NULL
);

CREATE TABLE [dbo].[area] (
    [id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [idSystem] INT NOT NULL,
    [description] NVARCHAR(200) NOT NULL,
    [uri] NVARCHAR(200) NULL
);

CREATE TABLE [dbo].[menu_topics] (
    [id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [idArea] INT NOT NULL,
    [idParent] INT NULL
);
CREATE INDEX [IX_menu_topics_idArea] ON [dbo].[menu_topics] ([idArea]);

CREATE TABLE [dbo].[profile] (
    [id] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [idSystem] INT NOT NULL,
    [description] NVARCHAR(200) NOT NULL
);

CREATE TABLE [dbo].[profile_area] (
    [idProfile] INT NOT NULL,
    [idArea] INT NOT NULL,
    PRIMARY KEY ([idProfile], [idArea])
);

CREATE TABLE [dbo].[user_profile] (
    [idUser] INT NOT NULL,
    [idProfile] INT NULL
);
CREATE INDEX [IX_user_profile_idUser] ON [dbo].[user_profile] ([idUser]);
