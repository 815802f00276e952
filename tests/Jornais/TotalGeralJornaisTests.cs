/*
 * Checks the monthly grand total per title, format, sale type and movement for March 2091, with
 * title details joined from the affiliate, city and state tables. The digital edition 91002 is
 * reported under its print title 91001 as format 2. The permission's comma-separated state list
 * limits which titles appear.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Jornais
{
    public class TotalGeralJornaisTests
    {
        // Titles 91001 (print, state 47), 91002 (its digital edition), 91003 (print, state 48); March 2091.
        private static void InsertRows()
        {
            // Circulation rows hold monthly totals per weekday, Sunday first, and the weekday
            // table holds how many of each day the month had. The print row with movement 6 and
            // the April row must not count.
            Db.MySql(@"DELETE FROM geo_uf_cods WHERE cod_uf IN (47, 48); DELETE FROM geo_lat_long_city_br WHERE id = 91001;
                DELETE FROM filiado_impresso WHERE codFiliado = 91001; DELETE FROM publicacao WHERE codPublicacao IN (91001, 91002, 91003);
                DELETE FROM circulacao_jornal WHERE codPublicacao IN (91001, 91002, 91003);
                DELETE FROM circulacao_jornal_dias_da_semana WHERE codPublicacao IN (91001, 91002, 91003);
                INSERT INTO geo_uf_cods VALUES (47, 'T1', 'Estado Um 910', 47), (48, 'T2', 'Estado Dois 910', 47);
                INSERT INTO geo_lat_long_city_br VALUES (91001, 47, 1, 'Cidade 910');
                INSERT INTO filiado_impresso (codFiliado, nomeFiliado, site, codUf, codCidade) VALUES (91001, 'Filiado 910', 'f910.example', 47, 1);
                INSERT INTO publicacao (codPublicacao, codFiliado, codTipoPublicacao, codCirculacao, nomePublicacao, codUfSede, codCidadeSede, status)
                VALUES (91001, 91001, 1, 4, 'Total Um 910', 47, 1, 'A'), (91002, 91001, 11, 4, 'Total Um 910 - Digital', 47, 1, 'A'),
                       (91003, 91001, 1, 4, 'Total Dois 910', 48, 1, 'A');
                INSERT IGNORE INTO tipo_circulacao VALUES (1, 'Venda Avulsa'), (2, 'Assinaturas');
                INSERT IGNORE INTO tipo_publicacao VALUES (1, 'Diário'), (11, 'Digital');
                INSERT IGNORE INTO tipo_movimento VALUES (1, 'Normal'), (6, 'Digital');
                INSERT INTO circulacao_jornal VALUES (91001, 1, 1, 3, 2091, 700, 500, 500, 400, 400, 400, 400),
                    (91001, 1, 6, 3, 2091, 9, 9, 9, 9, 9, 9, 9), (91001, 1, 1, 4, 2091, 9, 9, 9, 9, 9, 9, 9),
                    (91002, 2, 1, 3, 2091, 70, 50, 50, 40, 40, 40, 40), (91003, 1, 1, 3, 2091, 1, 1, 1, 1, 1, 1, 1);
                INSERT INTO circulacao_jornal_dias_da_semana VALUES (91001, 3, 2091, 4, 5, 5, 4, 4, 4, 4),
                    (91002, 3, 2091, 4, 5, 5, 4, 4, 4, 4), (91003, 3, 2091, 4, 5, 5, 4, 4, 4, 4), (91001, 4, 2091, 4, 4, 4, 4, 4, 4, 4)");
        }

        private static JToken[] Post(string estados)
        {
            // The state list is sent as one string inside the permission object, so spacing and
            // stray entries reach the server as typed.
            var response = Api.Send(HttpMethod.Post, "Jornais/TotalGeralJornais",
                "{\"periodo\": {\"mes\": 3, \"ano\": 2091}, \"permissao\": {\"estados\": \"" + estados + "\"}}");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // Only ids 91001–91099 are kept, which hides rows the database already held.
            return Api.Json(response).Where(r => (int)r["idVeiculo"] > 91000 && (int)r["idVeiculo"] < 91100).ToArray();
        }

        [Fact]
        public void TotalsTheMonthPerTitleSaleTypeAndMovementWithTheDigitalEditionUnderItsPrintTitle()
        {
            InsertRows();

            var rows = Post("0,0,0");

            // There are three rows: the print and digital rows of 91001, and the print row of
            // 91003.
            Assert.Equal(new[] { "91001:1:1", "91001:2:1", "91003:1:1" }, rows.Select(r => $"{r["idVeiculo"]}:{r["idTipoFormato"]}:{r["idTipoMovimento"]}").OrderBy(k => k));
            var print = rows.First(r => (int)r["idVeiculo"] == 91001 && (int)r["idTipoFormato"] == 1);
            // idCidade 4700001 equals 47 × 100000 + 1, built from the seeded state and city codes.
            // qtdeDias 30 is the sum of the weekday counts 4+5+5+4+4+4+4.
            Assert.Equal("Total Um 910|Filiado 910|f910.example|Cidade 910|T1|4700001|D,S,T,Q,Q,S,S|30",
                string.Join("|", print["veiculo"], print["nomeFiliado"], print["site"], print["cidade"], print["uf"], print["idCidade"], print["diasDaSemana"], print["qtdeDias"]));
            // Monday–Saturday sums 500+500+400+400+400+400 = 2600, which over 26 days gives 100.
            // Adding Sunday 700 gives 3300 over 30 days, or 110, and the 9s of movement 6 are
            // absent.
            Assert.Equal(new[] { 2600.0, 100, 3300, 110 }, new[] { (double)print["totalSegSab"], (double)print["mediaSegSab"], (double)print["totalSegDom"], (double)print["mediaSegDom"] });
            var digital = rows.First(r => (int)r["idTipoFormato"] == 2);
            // The digital row's sale type 2 comes from its circulation row. 50+50+40×4 = 260 over
            // 26 days gives 10, and (260+70)/30 gives 11.
            Assert.Equal(new[] { 2.0, 260, 10, 11 }, new[] { (double)digital["idTipoVenda"], (double)digital["totalSegSab"], (double)digital["mediaSegSab"], (double)digital["mediaSegDom"] });
        }

        [Fact]
        public void KeepsOnlyTheStatesOfThePermission()
        {
            InsertRows();

            // State 47 yields both rows of 91001, the digital one included.
            Assert.Equal(new[] { 91001, 91001 }, Post("47").Select(r => (int)r["idVeiculo"]));
            // A space before the code and a non-numeric entry in the list still leave state 48
            // matched.
            Assert.Equal(new[] { 91003 }, Post(" 48, x").Select(r => (int)r["idVeiculo"]));
            // A list with no usable code matches nothing, unlike the "0,0,0" above, which returned
            // every title.
            Assert.Empty(Post("x"));
        }
    }
}
