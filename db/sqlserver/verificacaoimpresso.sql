-- SQL Server database "verificacaoimpresso" (appSettings SQLServerVerificacao, tag
-- "VERIFICACAO"): the table that VerificacaoImpresso/VerificacaoImpressoRepository.cs reads.

CREATE TABLE [dbo].[VerificacaoImpresso] (
    [DataHora] DATETIME NOT NULL,
    [Plataforma] NVARCHAR(50) NULL,
    [Filiado] NVARCHAR(200) NULL,
    [Publicacao] NVARCHAR(200) NULL,
    [AnoMes] NVARCHAR(10) NULL,
    [Pasta] NVARCHAR(500) NULL,
    [Caminho] NVARCHAR(1000) NULL
);
CREATE INDEX [IX_VerificacaoImpresso_Filiado] ON [dbo].[VerificacaoImpresso] ([Filiado]);
