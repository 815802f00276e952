/*
 * Seeds one company per source: a print publisher in MySQL, a website company in the WEB database
 * and a streaming company in the STREAMING database. It then checks that the audited-vehicles
 * endpoint merges them into one list sorted by company name. Each source also has rows that are
 * expected to be left out, and each kept row carries the city, type id and website from its own
 * source.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests._Shared
{
    public class VeiculosAuditadosTests
    {
        [Fact]
        public void MergesPrintWebsitesAndStreamingByCompany()
        {
            // Every seeded table is cleared first so reruns start from the same rows.
            Db.MySql("DELETE FROM filiado_impresso WHERE codFiliado = 90901");
            Db.MySql("DELETE FROM publicacao WHERE codPublicacao IN (90901, 90902, 90903)");
            Db.MySql("DELETE FROM geo_lat_long_city_br WHERE id = 90904");
            Db.MySql("DELETE FROM tipo_periodicidade WHERE codTipoPeriodicidade = 909");
            Db.MySql("DELETE FROM tipo_publicacao WHERE codTipoPublicacao IN (909, 11)");
            Db.MySql("INSERT INTO filiado_impresso (codFiliado, nomeFiliado, site) VALUES (90901, 'Empresa909 B', 'b.example')");
            Db.MySql("INSERT INTO geo_lat_long_city_br (id, cod_uf, cod_municipio, municipio) VALUES (90904, 8, 90904, 'Municipio909')");
            Db.MySql("INSERT INTO tipo_periodicidade (codTipoPeriodicidade, descricaoTipoPeriodicidade) VALUES (909, 'Semanal')");
            Db.MySql("INSERT INTO tipo_publicacao (codTipoPublicacao, descricaoCodTipoPublicacao) VALUES (909, 'Jornal'), (11, 'Digital')");
            // 90902 differs from the kept print row only by publication type 11, and 90903 only by
            // status 'I'; both are expected absent.
            Db.MySql(@"INSERT INTO publicacao (codPublicacao, codFiliado, codTipoPublicacao, codCirculacao, codTipoPeriodicidade, nomePublicacao, codUfSede, codCidadeSede, status) VALUES
                (90901, 90901, 909, 1, 909, 'Impresso909', 8, 90904, 'A'), (90902, 90901, 11, 1, 909, 'Digital909', 8, 90904, 'A'),
                (90903, 90901, 909, 1, 909, 'Inativo909', 8, 90904, 'I')");
            Db.Sql("WEB", "DELETE FROM [webaudit].[dbo].[website] WHERE [idWebsite] IN (90901, 90902, 90903)");
            Db.Sql("WEB", "DELETE FROM [webaudit].[dbo].[company] WHERE [idCompany] IN (90901, 90902)");
            Db.Sql("WEB", "INSERT INTO [webaudit].[dbo].[company] ([idCompany], [idInstitute], [company], [city]) VALUES (90901, 1, 'Empresa909 A', 'Web909'), (90902, 2, 'Empresa909 Outro', 'Web909')");
            // Company 90902 differs from 90901 only by idInstitute 2, and website 90902 only by
            // status 2; neither is expected in the result.
            Db.Sql("WEB", @"INSERT INTO [webaudit].[dbo].[website] ([idWebsite], [idCompany], [idWebsiteStatus], [brand], [website]) VALUES
                (90901, 90901, 1, 'Site909', 'a.example'), (90902, 90901, 2, 'Parado909', 'p.example'), (90903, 90902, 1, 'Outro909', 'o.example')");
            Db.Sql("STREAMING", "DELETE FROM [streaming].[dbo].[Canal] WHERE [IdFiliado] = 90901");
            Db.Sql("STREAMING", "DELETE FROM [streaming].[dbo].[Empresa] WHERE [IdFiliado] = 90901");
            Db.Sql("STREAMING", "INSERT INTO [streaming].[dbo].[Empresa] ([IdFiliado], [IdPerfil], [RazaoSocial], [Cidade], [Website], [Ativo]) VALUES (90901, 1, 'Empresa909 C', 'Str909', 'c.example', 1)");
            // The channel with Ativo 0 is expected absent.
            Db.Sql("STREAMING", "INSERT INTO [streaming].[dbo].[Canal] ([IdFiliado], [IdCanalYouTube], [NomeCanal], [Ativo]) VALUES (90901, 'yt909a', 'Canal909', 1), (90901, 'yt909b', 'Fechado909', 0)");

            var veiculos = Api.Json(Api.Send(HttpMethod.Get, "_Shared/VeiculosAuditados"))
                .Where(v => ((string)v["empresa"]).StartsWith("Empresa909")).ToList();

            // Print rows take the website from filiado_impresso.site and the name from the
            // publication; website rows take the brand; streaming rows take the channel name and
            // the company's Website.
            Assert.Equal(new[] { "Empresa909 A/Site909/Website/a.example", "Empresa909 B/Impresso909/Jornal/b.example", "Empresa909 C/Canal909/Streaming/c.example" },
                veiculos.Select(v => v["empresa"] + "/" + v["veiculo"] + "/" + v["descricaoTipoVeiculo"] + "/" + v["website"]));
            Assert.Equal(new[] { "Web909", "Municipio909", "Str909" }, veiculos.Select(v => (string)v["cidadeVeiculo"]));
            // Website and streaming rows get fixed type ids 10 and 16, while the print row carries
            // its codTipoPublicacao, 909.
            Assert.Equal(new[] { 10, 909, 16 }, veiculos.Select(v => (int)v["idTipoVeiculo"]));
            Assert.Equal("Semanal", (string)veiculos[1]["periodicidade"]);
        }
    }
}
