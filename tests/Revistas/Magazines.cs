namespace Tests.Revistas
{
    /// <summary>Rows the magazine tests (Revistas, Controladas) share: region 9111, states 9111-9112, their cities,
    /// publisher 91101 and the type tables; clears the titles 911xx and their circulation first.</summary>
    public static class Magazines
    {
        public static void Seed()
        {
            foreach (var table in new[] { "circulacao_revista", "circulacao_revista_complementar", "circulacao_revista_discriminacao", "publicacao" })
                Db.MySql($"DELETE FROM {table} WHERE codPublicacao BETWEEN 91100 AND 91199");
            Db.MySql("REPLACE INTO geo_regions (cod_region, region) VALUES (9111, 'Regiao 911')");
            Db.MySql("REPLACE INTO geo_uf_cods (cod_uf, uf, estado, cod_region) VALUES (9111, 'RA', 'Estado A', 9111), (9112, 'RB', 'Estado B', 9111)");
            Db.MySql("REPLACE INTO geo_lat_long_city_br (id, cod_uf, cod_municipio, municipio) VALUES (91101, 9111, 1, 'Cidade A'), (91102, 9112, 1, 'Cidade B')");
            Db.MySql("REPLACE INTO filiado_impresso (codFiliado, nomeFiliado, site, codUf, codCidade) VALUES (91101, 'Editora 911', 'ed911.example', 9111, 1)");
            Db.MySql("REPLACE INTO tipo_publicacao (codTipoPublicacao, descricaoCodTipoPublicacao) VALUES (2, 'Revista'), (5, 'Revista Extra'), (11, 'Digital')");
            Db.MySql("REPLACE INTO tipo_circulacao (codTipoCirculacao, descricaoTipoCirculacao) VALUES (1, 'Venda Avulsa'), (2, 'Assinaturas'), (4, 'Paga')");
            Db.MySql("REPLACE INTO tipo_periodicidade (codTipoPeriodicidade, descricaoTipoPeriodicidade) VALUES (9111, 'Periodicidade 911')");
        }

        /// <summary>A title of publisher 91101 seated in city 1 of the given state.</summary>
        public static void Title(int id, int tipo, int circulacao, string nome, int uf = 9111, int periodicidade = 9111) =>
            Db.MySql(@"INSERT INTO publicacao (codPublicacao, codFiliado, codTipoPublicacao, codCirculacao, codTipoPeriodicidade, nomePublicacao, codUfSede, codCidadeSede, status)
                VALUES (@id, 91101, @tipo, @circulacao, @periodicidade, @nome, @uf, 1, 'A')", new { id, tipo, circulacao, nome, uf, periodicidade });

        /// <summary>The filter body the reports take: the month, the start of the range, the titles and the states.</summary>
        public static string Filtros(int mes, int ano = 2023, int mesAnterior = 1, string ids = "null", string estados = null) =>
            $"{{\"periodo\":{{\"mes\":{mes},\"ano\":{ano},\"completo\":\"{ano}-{mes:00}-01\"}},\"periodoAnterior\":{{\"mes\":{mesAnterior},\"ano\":{ano}}},\"idsVeiculos\":{ids},\"permissao\":{{\"estados\":{(estados == null ? "null" : "\"" + estados + "\"")}}}}}";
    }
}
