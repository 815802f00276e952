/*
 * Checks the weekday sales detail for two months, one result row per title, month, format and sale
 * type, with the Monday total and the Monday–Saturday and Monday–Sunday daily averages. The
 * digital title 91013 is reported under its print title 91011 with format 2. The permission's
 * state list limits which titles appear.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Jornais
{
    public class DetalhesVendaJornaisTests
    {
        // Titles 91011 (print, state 47, daily), 91012 (print, state 48, Mon/Wed/Fri), 91013 (digital edition of 91011).
        private static void InsertRows()
        {
            // Circulation rows hold monthly totals per weekday, Sunday first, and the weekday
            // table holds how many of each weekday the month had. The row for month 12 of 2090
            // lies outside both requested months and must not appear.
            Db.MySql(@"DELETE FROM publicacao WHERE codPublicacao IN (91011, 91012, 91013);
                DELETE FROM circulacao_jornal WHERE codPublicacao IN (91011, 91012, 91013);
                DELETE FROM circulacao_jornal_dias_da_semana WHERE codPublicacao IN (91011, 91012, 91013);
                INSERT INTO publicacao (codPublicacao, codTipoPublicacao, codCirculacao, nomePublicacao, codUfSede, status)
                VALUES (91011, 1, 4, 'Venda Um 910', 47, 'A'), (91012, 1, 4, 'Venda Dois 910', 48, 'A'), (91013, 11, 4, 'Venda Um 910 - Digital', 47, 'A');
                INSERT IGNORE INTO tipo_circulacao VALUES (1, 'Venda Avulsa'), (2, 'Assinaturas');
                INSERT INTO circulacao_jornal VALUES
                    (91011, 1, 1, 1, 2091, 700, 500, 500, 400, 400, 400, 400), (91011, 1, 2, 1, 2091, 4, 26, 0, 0, 0, 0, 0),
                    (91011, 1, 6, 1, 2091, 9, 9, 9, 9, 9, 9, 9), (91011, 1, 1, 2, 2091, 400, 400, 400, 400, 400, 400, 400),
                    (91011, 1, 1, 12, 2090, 9, 9, 9, 9, 9, 9, 9), (91012, 1, 1, 1, 2091, 0, 650, 0, 520, 0, 520, 0),
                    (91013, 2, 6, 1, 2091, 40, 50, 50, 40, 40, 40, 40);
                INSERT INTO circulacao_jornal_dias_da_semana VALUES (91011, 1, 2091, 4, 5, 5, 4, 4, 4, 4), (91011, 2, 2091, 4, 4, 4, 4, 4, 4, 4),
                    (91011, 12, 2090, 4, 5, 5, 4, 4, 4, 4), (91012, 1, 2091, 0, 5, 0, 4, 0, 4, 0), (91013, 1, 2091, 4, 5, 5, 4, 4, 4, 4)");
        }

        private static string[] Post(string veiculos, string permissao)
        {
            // The request asks for February and, as the prior period, January.
            var response = Api.Send(HttpMethod.Post, "Jornais/DetalhesVendaJornais",
                "{\"periodo\": {\"mes\": 2, \"ano\": 2091}, \"periodoAnterior\": {\"mes\": 1, \"ano\": 2091}, \"idsVeiculos\": [" + veiculos + "], \"permissao\": " + permissao + "}");
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // Only ids 91011–91019 are kept, and sorting the text makes the check independent of
            // answer order.
            return Api.Json(response).Where(r => (int)r["idVeiculo"] > 91010 && (int)r["idVeiculo"] < 91020)
                .Select(r => $"{(DateTime)r["periodo"]:yyyy-MM} {r["idVeiculo"]} {r["idTipoFormato"]}/{r["idTipoVenda"]} {r["segunda"]} {r["mediaSegSab"]} {r["mediaSegDom"]}")
                .OrderBy(s => s).ToArray();
        }

        [Fact]
        public void GivesEachTitlesSalesByWeekdayPerMonthFormatAndSaleType()
        {
            InsertRows();

            // January 91011 1/1 sums the rows whose third value is 1 and 2 (Monday 500 + 26 =
            // 526), while the row with 6 adds nothing. Monday–Saturday gives 2626 over 26 days =
            // 101, and adding Sunday 704 gives 3330 over 30 days = 111. 91012 has 1690 over 13
            // days, so 130 both ways.
            Assert.Equal(new[] {
                "2091-01 91011 1/1 526 101 111",
                "2091-01 91011 2/2 50 10 10",
                "2091-01 91012 1/1 650 130 130",
                "2091-02 91011 1/1 400 100 100" }, Post("91011, 91012", "{\"estados\": \"0,0,0\"}"));
        }

        [Fact]
        public void KeepsOnlyTheStatesOfThePermission()
        {
            InsertRows();

            // Only 91012 sits in state 48, and it has no February data.
            Assert.Equal(new[] { "2091-01 91012 1/1 650 130 130" }, Post("", "{\"estados\": \"48\"}"));
            Assert.Empty(Post("", "{\"estados\": \"x\"}"));
            // A null permission applies no state filter and gives the same four rows.
            Assert.Equal(4, Post("", "null").Length);
        }
    }
}
