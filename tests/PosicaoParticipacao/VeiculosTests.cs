/*
 * Seeds one publisher with five titles and their circulation months, then checks which titles the
 * list offers. Only names containing "V913" are kept, so other data in the database is ignored.
 * The expected list leaves out the title whose only month is December 2014 and the title of
 * publication type 5. It marks the type 3 title as a supplement and adds the publisher name to
 * each title.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.PosicaoParticipacao
{
    public class VeiculosTests
    {
        [Fact]
        public void ListsTheTitlesWithCirculationSince2015()
        {
            Db.MySql("DELETE FROM publicacao WHERE codPublicacao BETWEEN 91321 AND 91325");
            Db.MySql("DELETE FROM circulacao_jornal WHERE codPublicacao BETWEEN 91321 AND 91325");
            Db.MySql("DELETE FROM circulacao_revista WHERE codPublicacao BETWEEN 91321 AND 91325");
            Db.MySql("DELETE FROM filiado_impresso WHERE codFiliado = 91321");
            Db.MySql("INSERT INTO filiado_impresso (codFiliado, nomeFiliado) VALUES (91321, 'Filiado 913')");
            Db.MySql(@"INSERT INTO publicacao (codPublicacao, codFiliado, codTipoPublicacao, nomePublicacao, codUfSede) VALUES
                (91321, 91321, 1, 'Jornal V913', 1), (91322, 91321, 3, 'Caderno V913', 1), (91323, 91321, 2, 'Revista V913', 1), (91324, 91321, 1, 'Antigo V913', 1), (91325, 91321, 5, 'Extra V913', 1)");
            Db.MySql("INSERT INTO circulacao_jornal (codPublicacao, mes, ano) VALUES (91321, 1, 2015), (91321, 2, 2015), (91322, 1, 2020), (91324, 12, 2014), (91325, 1, 2020)");
            Db.MySql("INSERT INTO circulacao_revista (codPublicacao, mes, ano) VALUES (91323, 1, 2020)");

            var veiculos = Api.Json(Api.Send(HttpMethod.Get, "PosicaoParticipacao/Veiculos")).Where(v => ((string)v["veiculo"]).Contains("V913"));

            Assert.Equal(new[] { "91322 Caderno V913 (Suplemento) - Filiado 913", "91321 Jornal V913 - Filiado 913", "91323 Revista V913 - Filiado 913" },
                veiculos.Select(v => $"{v["idVeiculo"]} {v["veiculo"]}"));
        }
    }
}
