-- SQL Server database "spa" (appSettings SQLServerSpa, connection tag "SPA"): the tables and
-- columns that 002_Repository/src/Spa uses. The positional INSERTs (no column list) of
-- ParecerRepository, ManutencaoRepository and UsuarioRepository fix the column order of
-- Parecer, AgendaAuditor, ParecerPublicacao, PublicacaoModalidade, ParecerRelatorio,
-- ParecerEmail, RelatorioTexto and UsuarioConfig: identity first, then the values in order.

CREATE TABLE [dbo].[Parecer] (
    [IdParecer] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdTipoAuditoria] INT NOT NULL,
    [Inicio] DATETIME NOT NULL,
    [Fim] DATETIME NOT NULL,
    [IdStatusParecer] INT NOT NULL,
    [Criacao] DATETIME NOT NULL,
    [CriadoPor] INT NOT NULL,
    [Atualizacao] DATETIME NOT NULL,
    [AtualizadoPor] INT NOT NULL,
    [IdGerente] INT NULL,
    [IdCirculacao] INT NOT NULL,
    [IdPeriodo] INT NOT NULL,
    [Ano] INT NOT NULL,
    [IdFiliado] INT NOT NULL,
    [PrincipalExecutivo] NVARCHAR(200) NULL,
    [Funcao] NVARCHAR(200) NULL,
    [ResponsavelCirculacao] NVARCHAR(200) NULL,
    [Email] NVARCHAR(200) NULL,
    [Observacao] NVARCHAR(2000) NULL,
    [IdResultado] INT NULL,
    [IdResponsavel] INT NULL,
    [IdOrigem] INT NULL
);
CREATE INDEX [IX_Parecer_IdFiliado] ON [dbo].[Parecer] ([IdFiliado]);

CREATE TABLE [dbo].[AgendaAuditor] (
    [IdAgendaAuditor] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdParecer] INT NOT NULL,
    [IdUsuario] INT NOT NULL,
    [Inicio] DATETIME NOT NULL,
    [Fim] DATETIME NOT NULL
);
CREATE INDEX [IX_AgendaAuditor_IdParecer] ON [dbo].[AgendaAuditor] ([IdParecer]);

CREATE TABLE [dbo].[ParecerPublicacao] (
    [IdParecerPublicacao] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdParecer] INT NOT NULL,
    [IdPublicacao] INT NOT NULL,
    [Publicacao] NVARCHAR(200) NULL,
    [CodigoRA] NVARCHAR(50) NULL,
    [Conforme] BIT NOT NULL
);
CREATE INDEX [IX_ParecerPublicacao_IdParecer] ON [dbo].[ParecerPublicacao] ([IdParecer]);

CREATE TABLE [dbo].[PublicacaoModalidade] (
    [IdPublicacaoModalidade] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdParecerPublicacao] INT NOT NULL,
    [IdModalidade] INT NOT NULL,
    [NumeroIJA] INT NULL,
    [NumeroQUAVOMEX] INT NULL,
    [NumeroIJAOrigem] INT NULL
);
CREATE INDEX [IX_PublicacaoModalidade_IdParecerPublicacao] ON [dbo].[PublicacaoModalidade] ([IdParecerPublicacao]);

CREATE TABLE [dbo].[ParecerRelatorio] (
    [IdParecerRelatorio] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdParecer] INT NOT NULL,
    [IdRelatorioItem] INT NOT NULL,
    [Texto] NVARCHAR(MAX) NULL,
    [Ordem] INT NOT NULL
);
CREATE INDEX [IX_ParecerRelatorio_IdParecer] ON [dbo].[ParecerRelatorio] ([IdParecer], [IdRelatorioItem]);

CREATE TABLE [dbo].[ParecerEmail] (
    [IdEmail] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdParecer] INT NOT NULL,
    [Para] NVARCHAR(1000) NULL,
    [CopiaOculta] NVARCHAR(1000) NULL,
    [Assunto] NVARCHAR(500) NULL,
    [Viagem] BIT NOT NULL,
    [Corpo] NVARCHAR(MAX) NULL
);

CREATE TABLE [dbo].[Gerente] (
    [IdUsuario] INT NOT NULL,
    [Inicio] DATETIME NOT NULL
);

CREATE TABLE [dbo].[TipoAuditoria] (
    [IdTipoAuditoria] INT NOT NULL PRIMARY KEY,
    [Descricao] NVARCHAR(100) NOT NULL
);

CREATE TABLE [dbo].[StatusParecer] (
    [IdStatusParecer] INT NOT NULL PRIMARY KEY,
    [Descricao] NVARCHAR(100) NOT NULL
);

CREATE TABLE [dbo].[Periodo] (
    [IdPeriodo] INT NOT NULL PRIMARY KEY,
    [Descricao] NVARCHAR(100) NOT NULL,
    [MesInicio] INT NOT NULL,
    [MesFim] INT NOT NULL
);

CREATE TABLE [dbo].[Resultado] (
    [IdResultado] INT NOT NULL PRIMARY KEY,
    [Descricao] NVARCHAR(100) NOT NULL
);

CREATE TABLE [dbo].[Modalidade] (
    [IdModalidade] INT NOT NULL PRIMARY KEY,
    [Descricao] NVARCHAR(100) NOT NULL
);

CREATE TABLE [dbo].[RelatorioItem] (
    [IdRelatorioItem] INT NOT NULL PRIMARY KEY,
    [Descricao] NVARCHAR(200) NOT NULL,
    [Ordem] INT NOT NULL
);

CREATE TABLE [dbo].[RelatorioTexto] (
    [IdRelatorioTexto] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdRelatorioItem] INT NOT NULL,
    [IdCirculacao] INT NOT NULL,
    [IdResultado] INT NOT NULL,
    [Texto] NVARCHAR(MAX) NULL
);

CREATE TABLE [dbo].[UsuarioConfig] (
    [IdUsuarioConfig] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdUsuario] INT NOT NULL,
    [Cor] NVARCHAR(20) NULL,
    [Agendar] BIT NOT NULL,
    [Elaborar] BIT NOT NULL,
    [Aprovar] BIT NOT NULL,
    [Manutencao] BIT NOT NULL,
    [IdOrigem] INT NULL
);

CREATE TABLE [dbo].[Cores] (
    [HEX] NVARCHAR(20) NOT NULL PRIMARY KEY
);
