-- SQL Server database "streaming" (appSettings SQLServerStreaming, tag "STREAMING"): the tables
-- and columns that Streaming/FiliadoStreamingRepository, Certificates/CertificatesRepository and
-- _Shared/VeiculosAuditadosRepository use.

CREATE TABLE [dbo].[Empresa] (
    [IdFiliado] INT NOT NULL PRIMARY KEY,
    [IdPerfil] INT NOT NULL,
    [RazaoSocial] NVARCHAR(200) NULL,
    [CNPJ] NVARCHAR(20) NULL,
    [InscricaoEstadual] NVARCHAR(50) NULL,
    [InscricaoMunicipal] NVARCHAR(50) NULL,
    [CEP] NVARCHAR(10) NULL,
    [Endereco] NVARCHAR(200) NULL,
    [Nro] NVARCHAR(20) NULL,
    [Complemento] NVARCHAR(100) NULL,
    [Bairro] NVARCHAR(100) NULL,
    [Cidade] NVARCHAR(100) NULL,
    [UF] NVARCHAR(50) NULL,
    [Website] NVARCHAR(200) NULL,
    [Ativo] BIT NOT NULL
);

CREATE TABLE [dbo].[Canal] (
    [IdCanal] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdFiliado] INT NOT NULL,
    [IdCanalYouTube] NVARCHAR(200) NOT NULL,
    [UrlCanal] NVARCHAR(500) NULL,
    [NomeCanal] NVARCHAR(200) NULL,
    [DescricaoCanal] NVARCHAR(1000) NULL,
    [DataLancamento] DATETIME NULL,
    [VisualizacoesMes] BIGINT NULL,
    [Ativo] BIT NOT NULL
);
CREATE INDEX [IX_Canal_IdFiliado] ON [dbo].[Canal] ([IdFiliado]);

CREATE TABLE [dbo].[Auditoria] (
    [IdAuditoria] INT NOT NULL PRIMARY KEY,
    [IdCanalYouTube] NVARCHAR(200) NOT NULL,
    [Periodo] DATETIME NOT NULL
);

CREATE TABLE [dbo].[AuditoriaRelatorio] (
    [IdAuditoria] INT NOT NULL,
    [IdTipoRelatorio] INT NOT NULL,
    [LinkRelatorio] NVARCHAR(500) NULL,
    [Aprovado] BIT NOT NULL
);
