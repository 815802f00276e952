/*
 * SQL text for inserting and updating company and channel rows, meant to be run with Dapper-style
 * @-parameters. The caller's parameter object must supply a property for each parameter name used
 * in the statement.
 */
namespace Repository.Streaming
{
    public static class SqlCommands
    {
        public const string InsertEmpresa = @"
            INSERT INTO dbo.Empresa (IdPerfil, IdFiliado, RazaoSocial, CNPJ, InscricaoEstadual, InscricaoMunicipal, CEP, Endereco, Nro, Complemento, Bairro, Cidade, UF, Website, Ativo)
            VALUES (@IdPerfil, @IdFiliado, @RazaoSocial, @CNPJ, @InscricaoEstadual, @InscricaoMunicipal, @CEP, @Endereco, @Nro, @Complemento, @Bairro, @Cidade, @UF, @Website, @Ativo);";
        /// <summary>
        /// IdFiliado is used as the key and is never changed, so each update applies to every
        /// Empresa row that carries that IdFiliado.
        /// </summary>
        public const string UpdateEmpresa = @"
            UPDATE dbo.Empresa SET
                IdPerfil = @IdPerfil, RazaoSocial = @RazaoSocial, CNPJ = @CNPJ, InscricaoEstadual = @InscricaoEstadual, 
                InscricaoMunicipal = @InscricaoMunicipal, CEP = @CEP, Endereco = @Endereco, Nro = @Nro, Complemento = @Complemento, 
                Bairro = @Bairro, Cidade = @Cidade, UF = @UF, Website = @Website, Ativo = @Ativo
            WHERE IdFiliado = @IdFiliado;";
        /// <summary>
        /// IdCanal is not given, so the database must assign it; UpdateCanal needs that IdCanal.
        /// </summary>
        public const string InsertCanal = @"
            INSERT INTO dbo.Canal (IdFiliado, IdCanalYouTube, UrlCanal, NomeCanal, DescricaoCanal, DataLancamento, VisualizacoesMes, Ativo)
            VALUES (@IdFiliado, @IdCanalYouTube, @UrlCanal, @NomeCanal, @DescricaoCanal, @DataLancamento, @VisualizacoesMes, @Ativo);";
        /// <summary>
        /// IdFiliado is not in the SET list, so a channel's IdFiliado stays as it was inserted.
        /// </summary>
        public const string UpdateCanal = @"
            UPDATE dbo.Canal SET
                IdCanalYouTube = @IdCanalYouTube, UrlCanal = @UrlCanal, NomeCanal = @NomeCanal, DescricaoCanal = @DescricaoCanal, 
                DataLancamento = @DataLancamento, VisualizacoesMes = @VisualizacoesMes, Ativo = @Ativo
            WHERE IdCanal = @IdCanal;";
    }
}
