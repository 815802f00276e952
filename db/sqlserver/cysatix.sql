-- SQL Server database "cysatix" (appSettings SQLServer, the default that the "CYSATIX" and
-- "QUAVOMEX" tags fall through to): the tables and columns that 002_Repository uses
-- (Anunciante, Associe, Filiado, Responsaveis, TagCloud, Revistas/TipoCirculacao,
-- Revenue GetPlatform, _Shared/AffiliateRepository, Account.DeleteAnuncianteResponsavel,
-- Words.GetStopWords). The OOH queries of mooh join [cysatix].[dbo].[Anunciante].
-- TagCloudRepository inserts positionally: StopWord VALUES (Word), TempStopWord VALUES (Word, Date).

CREATE TABLE [dbo].[Anunciante] (
    [IdAnunciante] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Anunciante] NVARCHAR(200) NOT NULL
);

CREATE TABLE [dbo].[AnuncianteConta] (
    [IdAnuncianteConta] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdAnunciante] INT NOT NULL,
    [IdAgencia] INT NOT NULL
);
CREATE INDEX [IX_AnuncianteConta_IdAnunciante] ON [dbo].[AnuncianteConta] ([IdAnunciante]);

CREATE TABLE [dbo].[AnuncianteResponsavel] (
    [IdAnunciante] INT NOT NULL,
    [IdEmpresa] INT NOT NULL,
    [IdUsuario] INT NOT NULL,
    [Nome] NVARCHAR(200) NULL,
    [Email] NVARCHAR(200) NULL,
    [Veiculo] BIT NOT NULL
);
CREATE INDEX [IX_AnuncianteResponsavel_IdEmpresa] ON [dbo].[AnuncianteResponsavel] ([IdEmpresa], [IdUsuario]);

CREATE TABLE [dbo].[AssocieStatus] (
    [idAssocieStatus] INT NOT NULL PRIMARY KEY,
    [associeStatus] NVARCHAR(100) NOT NULL
);

CREATE TABLE [dbo].[Associe] (
    [protocolo] BIGINT NOT NULL PRIMARY KEY,
    [idAssocieStatus] INT NOT NULL,
    [dataHoraStatus] DATETIME NULL,
    [dataHoraSolicitacao] DATETIME NULL,
    [idFiliacao] INT NULL,
    [filiacao] NVARCHAR(200) NULL,
    [razaoSocial] NVARCHAR(200) NULL,
    [cnpj] NVARCHAR(20) NULL,
    [inscricaoEstadual] NVARCHAR(50) NULL,
    [inscricaoMunicipal] NVARCHAR(50) NULL,
    [websiteEmpresa] NVARCHAR(200) NULL,
    [cep] NVARCHAR(10) NULL,
    [endereco] NVARCHAR(200) NULL,
    [nro] NVARCHAR(20) NULL,
    [complemento] NVARCHAR(100) NULL,
    [bairro] NVARCHAR(100) NULL,
    [cidade] NVARCHAR(100) NULL,
    [estado] NVARCHAR(50) NULL,
    [associado] NVARCHAR(50) NULL,
    [estados] NVARCHAR(MAX) NULL,
    [observacoes] NVARCHAR(MAX) NULL
);

CREATE TABLE [dbo].[associeResponsavel] (
    [idAssocieResponsavel] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [protocolo] BIGINT NOT NULL,
    [titulo] NVARCHAR(50) NULL,
    [nome] NVARCHAR(200) NULL,
    [cargo] NVARCHAR(100) NULL,
    [email] NVARCHAR(200) NULL,
    [telefone] NVARCHAR(50) NULL
);
CREATE INDEX [IX_associeResponsavel_protocolo] ON [dbo].[associeResponsavel] ([protocolo]);

CREATE TABLE [dbo].[associeVeiculo] (
    [idAssocieVeiculo] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [protocolo] BIGINT NOT NULL,
    [titulo] NVARCHAR(200) NULL,
    [dataLancamento] NVARCHAR(20) NULL,
    [dataEncerramento] NVARCHAR(20) NULL,
    [possuiEdicaoDigital] NVARCHAR(50) NULL,
    [segmento] NVARCHAR(100) NULL,
    [subsegmento] NVARCHAR(100) NULL,
    [tipoCirculacao] NVARCHAR(100) NULL,
    [mediaVeiculo] NVARCHAR(50) NULL,
    [periodicidade] NVARCHAR(100) NULL,
    [suplementoDaPublicacao] NVARCHAR(500) NULL,
    [url] NVARCHAR(500) NULL,
    [analytics] NVARCHAR(200) NULL,
    [local] NVARCHAR(200) NULL,
    [cidade] NVARCHAR(100) NULL,
    [contribuicao] NVARCHAR(100) NULL,
    [exibicaoDigital] NVARCHAR(100) NULL,
    [exibicaoEstatico] NVARCHAR(100) NULL,
    [modalidadeFixo] NVARCHAR(100) NULL,
    [modalidadeMovel] NVARCHAR(100) NULL
);
CREATE INDEX [IX_associeVeiculo_protocolo] ON [dbo].[associeVeiculo] ([protocolo]);

CREATE TABLE [dbo].[Plataforma] (
    [idPlataforma] INT NOT NULL PRIMARY KEY,
    [plataforma] NVARCHAR(100) NOT NULL
);

CREATE TABLE [dbo].[TipoCirculacao] (
    [idTipoCirculacao] INT NOT NULL PRIMARY KEY,
    [descricaoCirculacao] NVARCHAR(100) NOT NULL,
    [plataforma] NVARCHAR(10) NULL
);

CREATE TABLE [dbo].[TagCloud] (
    [Date] DATETIME NOT NULL,
    [Word] NVARCHAR(200) NOT NULL,
    [PageViews] INT NOT NULL,
    [Active] BIT NOT NULL
);
CREATE INDEX [IX_TagCloud_Date] ON [dbo].[TagCloud] ([Date], [Word]);

CREATE TABLE [dbo].[StopWord] (
    [IdStopWord] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Word] NVARCHAR(200) NOT NULL
);

CREATE TABLE [dbo].[TempStopWord] (
    [IdTempStopWord] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Word] NVARCHAR(200) NOT NULL,
    [Date] DATETIME NOT NULL
);
