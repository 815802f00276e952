namespace Tests.Gratuitos
{
    /// <summary>Free titles 91201 (type 91201, seated in state 9121) and 91202 (type 91202, state 9122), their point types,
    /// a March 2023 planner for 91201 (points A and B, state 9121) and an April one for 91202 (point B, state 9122),
    /// and the daily distribution of 91201 at point 1 (city of 9121) and point 2 (city of 9122).</summary>
    public static class GratuitosData
    {
        public static void Seed()
        {
            foreach (var table in new[] { "gra_dados_gratuito_planner", "gra_dados_gratuito", "gra_ponto_distribuicao", "gra_semana_distribuicao", "gra_observacao", "gra_zona", "gra_dados_filiados" })
                Db.MySql($"DELETE FROM {table} WHERE idPublicacao BETWEEN 91200 AND 91299");
            Db.MySql("DELETE FROM publicacao WHERE codPublicacao BETWEEN 91200 AND 91299");
            Db.MySql("REPLACE INTO geo_regions (cod_region, region) VALUES (9121, 'Regiao 912'), (9122, 'Regiao 912 B')");
            Db.MySql("REPLACE INTO geo_uf_cods (cod_uf, uf, estado, cod_region) VALUES (9121, 'GA', 'Estado G', 9121), (9122, 'GB', 'Estado H', 9122)");
            Db.MySql("REPLACE INTO geo_lat_long_city_br (id, cod_uf, cod_municipio, municipio) VALUES (91201, 9121, 1, 'Cidade G'), (91202, 9122, 1, 'Cidade H')");
            Db.MySql("REPLACE INTO filiado_impresso (codFiliado, nomeFiliado, site, codUf, codCidade) VALUES (91201, 'Editora 912', 'ed912.example', 9121, 1)");
            Db.MySql("REPLACE INTO tipo_publicacao (codTipoPublicacao, descricaoCodTipoPublicacao) VALUES (91201, 'Gratuitas - Ambiente Urbano 912'), (91202, 'Gratuitas - Ambiente Rural 912')");
            Db.MySql("REPLACE INTO tipo_periodicidade (codTipoPeriodicidade, descricaoTipoPeriodicidade) VALUES (91201, 'Semanal 912')");
            Db.MySql("REPLACE INTO gra_tipo_ponto (idTipoPonto, descricaoTipoPonto) VALUES (91201, 'Ponto 912 A'), (91202, 'Ponto 912 B')");
            Db.MySql(@"INSERT INTO publicacao (codPublicacao, codFiliado, codTipoPublicacao, codCirculacao, codTipoPeriodicidade, nomePublicacao, codUfSede, codCidadeSede, status)
                VALUES (91201, 91201, 91201, 12, 91201, 'Gratuito 912', 9121, 1, 'A'), (91202, 91201, 91202, 12, 91201, 'Outro 912', 9122, 1, 'A')");
            Db.MySql("INSERT INTO gra_semana_distribuicao VALUES (91201, 'S', 'N', 'N', 'N', 'N', 'N', 'S')");
            Db.MySql(@"INSERT INTO gra_dados_gratuito_planner (idPublicacao, mes, ano, idUf, idRegiao, idTipoPonto, auditado) VALUES
                (91201, 3, 2023, 9121, 9121, 91201, 100), (91201, 3, 2023, 9121, 9121, 91201, 50), (91201, 3, 2023, 9121, 9121, 91202, 30),
                (91201, 3, 2023, 9121, 9121, 91202, NULL), (91201, 2, 2023, 9121, 9121, 91201, 999), (91202, 4, 2023, 9122, 9122, 91202, 70)");
            Db.MySql(@"INSERT INTO gra_ponto_distribuicao (idPublicacao, idPontoDistribuicao, idTipoPonto, idMunicipio, idZona, latitude, longitude)
                VALUES (91201, 1, 91201, 91201, 1, -23.5505200, -46.6333090), (91201, 2, 91202, 91202, 1, -22.9068467, -43.1728965)");
            Db.MySql("INSERT INTO gra_zona VALUES (91201, 1, 'Centro')");
            Db.MySql("INSERT INTO gra_dados_filiados VALUES (91201, 'Y')");
            Db.MySql("INSERT INTO gra_observacao VALUES (91201, 1, 'Banca')");
            // three published days with audited copies: 300 at point 1, 90 at point 2; the unpublished and the zero rows don't count
            Db.MySql(@"INSERT INTO gra_dados_gratuito (idPublicacao, idPontoDistribuicao, dataReparte, realizado, auditado, qtdePontos, idObservacao, flagDivulgado) VALUES
                (91201, 1, '2023-03-01', 100, 100, 2, 1, 'Y'), (91201, 1, '2023-03-02', 200, 200, 2, 1, 'Y'), (91201, 2, '2023-03-03', 90, 90, NULL, NULL, 'Y'),
                (91201, 1, '2023-03-04', 500, 500, 2, 1, 'N'), (91201, 2, '2023-03-05', 10, 0, NULL, NULL, 'Y'), (91201, 1, '2023-04-01', 70, 70, 2, 1, 'Y')");
        }

        public static string Filtros(int mes, string ids = "null", string estados = null) =>
            Revistas.Magazines.Filtros(mes, ids: ids, estados: estados);
    }
}
