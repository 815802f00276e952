/*
 * Seeds one state with a print title, its digital edition, an unrequested title and a capital-only
 * title. It then asks the regional details endpoint for the print and capital-only titles of one
 * month. The assertions check that each title's single-copy and subscription totals are split
 * between capital and interior in proportion to its regional circulation rows. The digital edition
 * comes back under the print title with format 2.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Jornais
{
    public class DetalhesRegiaoJornaisTests
    {
        [Fact]
        public void SplitsCapitalAndInteriorCirculationIntoSingleCopyAndSubscriptionShares()
        {
            // Title 91021 (print) and 91022 (its digital edition), state 49, May 2091; 26 Monday-Saturday days, 30 in all (4 Sundays).
            // Title 91024 is sold in the capital only.
            Db.MySql(@"DELETE FROM geo_regions WHERE cod_region = 47; DELETE FROM geo_uf_cods WHERE cod_uf = 49;
                DELETE FROM publicacao WHERE codPublicacao IN (91021, 91022, 91023, 91024);
                DELETE FROM circulacao_jornal_regional WHERE codPublicacao IN (91021, 91022, 91023, 91024);
                DELETE FROM circulacao_jornal_regional_avulsa_assinatura WHERE codPublicacao IN (91021, 91022, 91023, 91024);
                DELETE FROM circulacao_jornal_dias_da_semana WHERE codPublicacao IN (91021, 91022, 91023, 91024);
                INSERT INTO geo_regions VALUES (47, 'Regiao 910'); INSERT INTO geo_uf_cods VALUES (49, 'T3', 'Estado Tres 910', 47);
                INSERT IGNORE INTO tipo_publicacao VALUES (1, 'Diário'), (11, 'Digital');
                INSERT INTO publicacao (codPublicacao, codTipoPublicacao, codCirculacao, nomePublicacao, codUfSede, status)
                VALUES (91021, 1, 4, 'Regiao Um 910', 49, 'A'), (91022, 11, 4, 'Regiao Um 910 - Digital', 49, 'A'), (91023, 1, 4, 'Regiao Dois 910', 49, 'A'), (91024, 1, 4, 'Regiao Quatro 910', 49, 'A');
                INSERT INTO circulacao_jornal_regional (codPublicacao, codEstado, mes, ano, metropolitana, domingo, segDom) VALUES
                    (91021, 49, 5, 2091, 'S', 1000, 900), (91021, 49, 5, 2091, 'N', 500, 450),
                    (91022, 49, 5, 2091, 'S', 100, 90), (91022, 49, 5, 2091, 'N', 50, 45),
                    (91023, 49, 5, 2091, 'S', 1, 1), (91023, 49, 5, 2091, 'N', 1, 1), (91024, 49, 5, 2091, 'S', 1000, 900);
                INSERT INTO circulacao_jornal_regional_avulsa_assinatura VALUES (91021, 49, 5, 2091, 300, 300, 1200, 1200),
                    (91022, 49, 5, 2091, 30, 30, 120, 120), (91023, 49, 5, 2091, 1, 1, 1, 1), (91024, 49, 5, 2091, 300, 300, 1200, 1200);
                INSERT INTO circulacao_jornal_dias_da_semana VALUES (91021, 5, 2091, 4, 5, 5, 4, 4, 4, 4), (91022, 5, 2091, 4, 5, 5, 4, 4, 4, 4),
                    (91023, 5, 2091, 4, 5, 5, 4, 4, 4, 4), (91024, 5, 2091, 4, 5, 5, 4, 4, 4, 4)");

            var response = Api.Send(HttpMethod.Post, "Jornais/DetalhesRegiaoJornais", "{\"periodo\": {\"mes\": 5, \"ano\": 2091}, \"idsVeiculos\": [91021, 91024]}");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // Each row is flattened into one string of six text fields and six amounts rounded to
            // two places. The strings are sorted so the endpoint's row order does not matter.
            var rows = Api.Json(response).Select(r => string.Join(" ", new[] { "idVeiculo", "idTipoFormato", "capital", "paisUf", "descricaoRegiao", "qtdeDias" }.Select(k => (string)r[k])
                .Concat(new[] { "domingoAvulsa", "segSabAvulsa", "segDomAvulsa", "domingoAssinatura", "segSabAssinatura", "segDomAssinatura" }.Select(k => Math.Round((double)r[k], 2).ToString()))))
                .OrderBy(s => s);
            // Worked split: the print title has 1000 capital against 500 interior, so two thirds
            // of its 300 single copies go to the capital (200) and one third to the interior
            // (100), and 1200 subscriptions become 800 and 400. The digital edition's 30 and 120
            // split the same way. Title 91023 is absent because it wasn't requested, and the
            // capital-only title keeps its whole 300 and 1200.
            Assert.Equal(new[] {
                "91021 1 False br-t3 Regiao 910 30 100 100 100 400 400 400",
                "91021 1 True br-t3 Regiao 910 30 200 200 200 800 800 800",
                "91021 2 False br-t3 Regiao 910 30 10 10 10 40 40 40",
                "91021 2 True br-t3 Regiao 910 30 20 20 20 80 80 80",
                "91024 1 True br-t3 Regiao 910 30 300 300 300 1200 1200 1200" }, rows);
        }
    }
}
