-- SQL Server database "mooh" (appSettings SQLServerOoh, connection tag "OOH"): the tables and
-- columns that 002_Repository uses (the Ooh repositories, FollowUp/FollowUpPainelRepository,
-- CodigosOp/CodigosOpPainelRepository, _Shared/VeiculosOOHAuditadosRepository). The OOH
-- queries also join [cysatix].[dbo].[Anunciante], which lives in cysatix.sql.
-- Columns that the code names unqualified in joins exist in one of the joined tables only.

CREATE TABLE [dbo].[Campanha] (
    [IdCampanha] INT NOT NULL PRIMARY KEY,
    [IdStatusCampanha] INT NOT NULL,
    [IdVeiculo] INT NOT NULL,
    [IdVeiculoPI] INT NULL,
    [NumeroPI] NVARCHAR(50) NULL,
    [Titulo] NVARCHAR(200) NULL,
    [DataInicio] DATETIME NULL,
    [DataFim] DATETIME NULL,
    [IdAnunciante] INT NULL,
    [Anunciante] NVARCHAR(200) NULL,
    [Marca] NVARCHAR(200) NULL,
    [Agencia] NVARCHAR(200) NULL,
    [Solicitante] NVARCHAR(200) NULL,
    [ValorCampanha] DECIMAL(18,2) NULL,
    [AtualizadoPor] NVARCHAR(100) NULL,
    [UltimaAtualizacao] DATETIME NULL,
    [Faturado] BIT NOT NULL DEFAULT (0),
    [TipoPerfil] INT NULL,
    [CodigoFiliado] INT NULL,
    [Cortesia] BIT NOT NULL DEFAULT (0)
);

CREATE TABLE [dbo].[StatusCampanha] (
    [IdStatusCampanha] INT NOT NULL PRIMARY KEY,
    [Descricao] NVARCHAR(100) NOT NULL
);

CREATE TABLE [dbo].[CampanhaFollowUp] (
    [IdCampanhaFollowUp] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [IdStatusCampanha] INT NOT NULL,
    [IdCampanha] INT NOT NULL,
    [IdUsuario] INT NOT NULL,
    [Usuario] NVARCHAR(200) NULL,
    [Auditor] BIT NOT NULL,
    [DataHora] DATETIME NOT NULL,
    [Observacao] NVARCHAR(MAX) NULL,
    [EnviadoPara] NVARCHAR(1000) NULL,
    [PossuiAprovacao] BIT NOT NULL,
    [Aprovado] BIT NULL
);
CREATE INDEX [IX_CampanhaFollowUp_IdCampanha] ON [dbo].[CampanhaFollowUp] ([IdCampanha]);

-- CodigosOpPainelRepository.CodigosOpUpdate inserts positionally: IdCampanha, CodigoOp, Tempo,
-- DataHoraInsert, DataHoraUpdate and a constant 1 (named Ativo here).
CREATE TABLE [dbo].[CampanhaOp] (
    [IdCampanha] INT NOT NULL,
    [CodigoOp] NVARCHAR(100) NULL,
    [Tempo] INT NULL,
    [DataHoraInsert] DATETIME NULL,
    [DataHoraUpdate] DATETIME NULL,
    [Ativo] BIT NOT NULL DEFAULT (1)
);
CREATE INDEX [IX_CampanhaOp_IdCampanha] ON [dbo].[CampanhaOp] ([IdCampanha]);

CREATE TABLE [dbo].[Circuito] (
    [IdCircuito] INT NOT NULL PRIMARY KEY,
    [Descricao] NVARCHAR(200) NULL,
    [Digital] BIT NOT NULL
);

CREATE TABLE [dbo].[CampanhaCircuito] (
    [IdCampanha] INT NOT NULL,
    [IdCircuito] INT NOT NULL,
    PRIMARY KEY ([IdCampanha], [IdCircuito])
);

CREATE TABLE [dbo].[CampanhaDashboardPrevisto] (
    [IdCampanha] INT NOT NULL,
    [IdCampanhaPontoOoh] INT NOT NULL,
    [IdCircuito] INT NOT NULL,
    [IdPontoOoh] INT NOT NULL,
    [Data] DATETIME NOT NULL,
    [DiaDaSemana] NVARCHAR(20) NULL,
    [CodigoPontoOohFiliado] NVARCHAR(50) NOT NULL,
    [CodigoPlayerPontoOoh] NVARCHAR(50) NOT NULL,
    [Ponto] NVARCHAR(200) NULL,
    [Setor] NVARCHAR(100) NULL,
    [IdAdminAreaLevel1] NVARCHAR(10) NULL,
    [AdminAreaLevel1ShortName] NVARCHAR(10) NULL,
    [AdminAreaLevel1LongName] NVARCHAR(100) NULL,
    [IdAdminAreaLevel2] NVARCHAR(20) NULL,
    [AdminAreaLevel2LongName] NVARCHAR(100) NULL,
    [QtdDias] INT NOT NULL,
    [Previsto] INT NOT NULL DEFAULT (0)
);
CREATE INDEX [IX_CampanhaDashboardPrevisto_IdCampanha] ON [dbo].[CampanhaDashboardPrevisto] ([IdCampanha], [Data]);

CREATE TABLE [dbo].[CampanhaDashboardRealizado] (
    [IdCampanha] INT NOT NULL,
    [IdCampanhaPontoOoh] INT NOT NULL,
    [IdCircuito] INT NOT NULL,
    [Data] DATETIME NOT NULL,
    [Hora] TIME NOT NULL,
    [CodigoPontoOohFiliado] NVARCHAR(50) NOT NULL,
    [CodigoPlayerPontoOoh] NVARCHAR(50) NOT NULL,
    [Realizado] INT NULL
);
CREATE INDEX [IX_CampanhaDashboardRealizado_IdCampanha] ON [dbo].[CampanhaDashboardRealizado] ([IdCampanha], [Data]);

-- The plays that the audit invalidated, as CampanhaDashboardRealizado, with the cause
-- (IdStatusInvalidado, Entities._Enum.InvalidadoEnum) and the days the play came late.
CREATE TABLE [dbo].[CampanhaDashboardInvalidado] (
    [IdCampanha] INT NOT NULL,
    [IdCampanhaPontoOoh] INT NOT NULL,
    [IdCircuito] INT NOT NULL,
    [Data] DATETIME NOT NULL,
    [Hora] TIME NOT NULL,
    [CodigoPontoOohFiliado] NVARCHAR(50) NOT NULL,
    [CodigoPlayerPontoOoh] NVARCHAR(50) NOT NULL,
    [Realizado] INT NULL,
    [IdStatusInvalidado] INT NOT NULL,
    [QtdDiasAtrasado] INT NULL
);
CREATE INDEX [IX_CampanhaDashboardInvalidado_IdCampanha] ON [dbo].[CampanhaDashboardInvalidado] ([IdCampanha], [Data]);

CREATE TABLE [dbo].[PontoOohPreco] (
    [IdVeiculo] INT NOT NULL,
    [CodigoPontoOohFiliado] NVARCHAR(50) NOT NULL,
    [CodigoPlayerPontoOoh] NVARCHAR(50) NOT NULL,
    [Data] DATETIME NOT NULL,
    [Preco] DECIMAL(18,4) NOT NULL
);
CREATE INDEX [IX_PontoOohPreco_IdVeiculo] ON [dbo].[PontoOohPreco] ([IdVeiculo], [CodigoPontoOohFiliado], [CodigoPlayerPontoOoh]);

CREATE TABLE [dbo].[Veiculo] (
    [IdVeiculo] INT NOT NULL PRIMARY KEY,
    [Descricao] NVARCHAR(200) NOT NULL,
    [Email] NVARCHAR(500) NULL,
    [IdCompany] INT NULL,
    [Ativo] BIT NOT NULL DEFAULT (1)
);

CREATE TABLE [dbo].[VeiculoPI] (
    [IdVeiculoPI] INT NOT NULL PRIMARY KEY,
    [Nome] NVARCHAR(200) NOT NULL
);

CREATE TABLE [dbo].[Company] (
    [idCompany] INT NOT NULL PRIMARY KEY,
    [codFiliado] INT NULL
);

CREATE TABLE [dbo].[Setor] (
    [IdSetor] INT NOT NULL PRIMARY KEY,
    [Descricao] NVARCHAR(100) NOT NULL,
    [Ativo] BIT NOT NULL DEFAULT (1)
);

CREATE TABLE [dbo].[PontoOoh] (
    [IdPontoOoh] INT NOT NULL PRIMARY KEY,
    [Descricao] NVARCHAR(200) NULL,
    [IdVeiculo] INT NOT NULL,
    [IdEnderecoPontoOoh] INT NULL,
    [IdSetor] INT NULL,
    [Telas] INT NULL
);

CREATE TABLE [dbo].[EnderecoPontoOoh] (
    [IdEnderecoPontoOoh] INT NOT NULL PRIMARY KEY,
    [IdEndereco] INT NOT NULL,
    [Numero] NVARCHAR(20) NULL,
    [Latitude] FLOAT NULL,
    [Longitude] FLOAT NULL
);

CREATE TABLE [dbo].[Endereco] (
    [IdEndereco] INT NOT NULL PRIMARY KEY,
    [Logradouro] NVARCHAR(200) NULL
);

CREATE TABLE [dbo].[Usuario] (
    [IdUsuario] INT NOT NULL PRIMARY KEY,
    [Nome] NVARCHAR(200) NULL,
    [Login] NVARCHAR(100) NOT NULL,
    [Senha] NVARCHAR(100) NOT NULL,
    [IdPerfil] INT NULL
);

CREATE TABLE [dbo].[Programacao] (
    [IdProgramacao] INT NOT NULL PRIMARY KEY,
    [IdVerificador] INT NOT NULL,
    [IdCampanha] INT NULL,
    [IdPontoOoh] INT NOT NULL,
    [DataProgramacao] DATETIME NOT NULL,
    [ValidaCampanha] BIT NULL,
    [DataVerificacao] DATETIME NULL
);

CREATE TABLE [dbo].[InventarioVerificado] (
    [IdPontoOoh] INT NOT NULL,
    [IdVerificador] INT NOT NULL,
    [DataVerificacao] DATETIME NULL,
    [Telas] INT NULL,
    [ValidaInventario] BIT NULL,
    [Observacao] NVARCHAR(MAX) NULL,
    [UserLatitude] NVARCHAR(50) NULL,
    [UserLongitude] NVARCHAR(50) NULL,
    [Raio] FLOAT NULL,
    [ChaveImagem] NVARCHAR(200) NULL,
    [IdProgramacao] INT NULL,
    [IdPlayerPontoOoh] INT NULL
);

CREATE TABLE [dbo].[Faturamento] (
    [IdFaturamento] INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [DataEmissao] DATETIME NOT NULL,
    [QtdCampanhas] INT NOT NULL,
    [ValorTotal] DECIMAL(18,2) NOT NULL,
    [CodigoFiliado] INT NOT NULL,
    [Contratante] NVARCHAR(200) NULL,
    [CNPJ] NVARCHAR(20) NULL,
    [TipoPerfil] INT NOT NULL,
    [Perfil] NVARCHAR(100) NULL
);

CREATE TABLE [dbo].[FaturamentoCampanha] (
    [IdFaturamento] INT NOT NULL,
    [IdCampanha] INT NOT NULL,
    [Veiculo] NVARCHAR(200) NULL,
    [Titulo] NVARCHAR(200) NULL,
    [DataInicio] DATETIME NULL,
    [DataFim] DATETIME NULL,
    [NumeroPI] NVARCHAR(50) NULL,
    [Anunciante] NVARCHAR(200) NULL,
    [Marca] NVARCHAR(200) NULL,
    [Agencia] NVARCHAR(200) NULL,
    [StatusCampanha] NVARCHAR(100) NULL,
    [Solicitante] NVARCHAR(200) NULL,
    [ValorCampanha] DECIMAL(18,2) NULL,
    [AtualizadoPor] NVARCHAR(100) NULL,
    [UltimaAtualizacao] DATETIME NULL,
    PRIMARY KEY ([IdFaturamento], [IdCampanha])
);
