/*
 * Seeds three titles with monthly circulation and runs the position-and-share report on them:
 * averages over a window of months, month-by-month change, and state, sale-type and locality
 * filters. Insert deletes and rewrites every seeded table on each call. Each circulation row puts
 * the same figure in every day column with one of each weekday, so a month's figure reads back as
 * given.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.PosicaoParticipacao
{
    public class FiltrosTests
    {
        // 'Jornal 913' in states 91301 (Q1) and 91302 (Q2), 'Bimestral 913' in Q1; every weekday counted once a month.
        private static void Insert()
        {
            Db.MySql("DELETE FROM publicacao WHERE codPublicacao IN (91301, 91302, 91303)");
            Db.MySql("DELETE FROM circulacao_jornal WHERE codPublicacao IN (91301, 91302, 91303)");
            Db.MySql("DELETE FROM circulacao_jornal_dias_da_semana WHERE codPublicacao IN (91301, 91302, 91303)");
            Db.MySql("DELETE FROM circulacao_jornal_regional WHERE codPublicacao IN (91301, 91302, 91303)");
            Db.MySql("DELETE FROM circulacao_jornal_regional_avulsa_assinatura WHERE codPublicacao IN (91301, 91302, 91303)");
            Db.MySql("DELETE FROM geo_uf_cods WHERE cod_uf IN (91301, 91302)");
            Db.MySql("DELETE FROM tipo_periodicidade WHERE codTipoPeriodicidade IN (91301, 91302)");
            Db.MySql("DELETE FROM filiado_impresso WHERE codFiliado = 91301");
            // The state codes reuse the title numbers. Titles 91301 and 91303 are based in state
            // 91301 (Q1), and title 91302 in state 91302 (Q2).
            Db.MySql("INSERT INTO geo_uf_cods (cod_uf, uf, estado) VALUES (91301, 'Q1', 'Estado Q1 913'), (91302, 'Q2', 'Estado Q2 913')");
            Db.MySql("INSERT INTO tipo_periodicidade (codTipoPeriodicidade, descricaoTipoPeriodicidade) VALUES (91301, 'Diária 913'), (91302, 'Bimestral')");
            Db.MySql("INSERT INTO filiado_impresso (codFiliado, nomeFiliado) VALUES (91301, 'Filiado 913')");
            Db.MySql(@"INSERT INTO publicacao (codPublicacao, codFiliado, codTipoPublicacao, codCirculacao, codTipoPeriodicidade, nomePublicacao, codUfSede, status)
                VALUES (91301, 91301, 1, 4, 91301, 'Jornal 913', 91301, 'A'), (91302, 91301, 1, 4, 91301, 'Jornal 913', 91302, 'A'), (91303, 91301, 1, 4, 91302, 'Bimestral 913', 91301, 'A')");
            // Tuples are (title, year, month, circulation). The 10000 row lies before every window
            // used, and the rows a year back feed only the yearly comparison.
            var months = new[] { (91301, 2092, 12, 10000), (91301, 2093, 1, 100), (91301, 2093, 2, 200), (91301, 2093, 3, 300), (91301, 2092, 3, 150),
                (91302, 2093, 3, 650), (91302, 2092, 3, 325), (91303, 2093, 1, 100), (91303, 2093, 3, 200) };
            foreach (var (id, ano, mes, c) in months)
            {
                Db.MySql("INSERT INTO circulacao_jornal VALUES (@id, 1, 1, @mes, @ano, @c, @c, @c, @c, @c, @c, @c)", new { id, mes, ano, c });
                Db.MySql("INSERT INTO circulacao_jornal_dias_da_semana VALUES (@id, @mes, @ano, 1, 1, 1, 1, 1, 1, 1)", new { id, mes, ano });
            }
        }

        private static JToken Post(object filtros) => Api.Json(Api.Send(HttpMethod.Post, "PosicaoParticipacao/Filtros", JToken.FromObject(filtros).ToString()));

        [Fact]
        public void RanksTheTitlesByTheirAverageOverThePeriod()
        {
            Insert();

            // meses 3 ending at the given month covers that month and the two before it.
            var report = Post(new { relatorio = new[] { 1 }, meses = 3, periodo = new { completo = "2093-03-01" }, periodoAnterior = new { },
                veiculos = new[] { 91301, 91302, 91303 }, categoria = new[] { 4, 2, 3, 5, 6, 9, 10, 1, 11 } });

            Assert.Equal("Média do Período", (string)report["relatorio"]);
            // Averages use only the months that have data. 91301 has three, (100+200+300)/3 = 200;
            // 91302 has one, 650; 91303 has two, (100+200)/2 = 150. These sum to 1000.
            Assert.Equal(1000, (int)report["totalCirculacao"]);
            var rows = report["listaVeiculos"];
            Assert.Equal(new[] { "Q2", "Q1", "Q1" }, rows.Select(r => (string)r["uf"]));
            Assert.Equal(new[] { "Jornal 913", "Jornal 913", "Bimestral 913" }, rows.Select(r => (string)r["veiculo"]));
            Assert.Equal(new[] { 650, 200, 150 }, rows.Select(r => (int)r["circulacao"]));
            // qtdIJA is that month count. Rows rank by circulation, and participacao is each row's
            // share of 1000, so 650 gives 65.
            Assert.Equal(new[] { 1, 3, 2 }, rows.Select(r => (int)r["qtdIJA"]));
            Assert.Equal(new[] { 1, 2, 3 }, rows.Select(r => (int)r["posicao"]));
            Assert.Equal(new[] { 65.0, 20.0, 15.0 }, rows.Select(r => Math.Round((double)r["participacao"], 6)));
            // Three rows are listed but totalVeiculo is 2; the two 'Jornal 913' rows share a name.
            Assert.Equal(2, (int)report["totalVeiculo"]);
            Assert.Equal(new[] { "Edição", "Todos", "Controladas, Jornal Pago, Revista Paga" }, new[] { (string)report["tipoMedia"], (string)report["estado"], (string)report["categoria"] });

            // empty lists filter nothing, as absent ones
            var empty = Post(new { relatorio = new[] { 1 }, meses = 3, periodo = new { completo = "2093-03-01" }, periodoAnterior = new { }, veiculos = new[] { 91301, 91302, 91303 },
                categoria = new int[0], tipoLocalidade = new bool[0], tipoFormato = new int[0], status = new string[0], geoEstado = new int[0] });
            // Empty filter lists return the same 1000 total, and every filter is described as all
            // its options.
            Assert.Equal(1000, (int)empty["totalCirculacao"]);
            Assert.Equal("Capital, Interior|Digital, Impressa|Ativas, Inativas|Todos", string.Join("|", empty["localidade"], empty["edicao"], empty["status"], empty["estado"]));
        }

        [Fact]
        public void ComparesEachMonthWithTheEditionBeforeAndTheSameMonthAYearBefore()
        {
            Insert();

            // meses 2 covers the given month and the one before it.
            var report = Post(new { relatorio = new[] { 2 }, meses = 2, periodo = new { completo = "2093-03-01" }, periodoAnterior = new { },
                veiculos = new[] { 91301, 91302, 91303 }, categoria = new[] { 4, 2, 3, 5, 6, 9, 10 } });

            Assert.Equal("Mês a Mês", (string)report["relatorio"]);
            // Jornal Q1 rises from 200 to 300, up 50%, and from 150 a year back to 300, up 100%. A
            // row with no comparison month shows 0, as Q2 has no previous month and the earlier Q1
            // row has no year-back row. posicao stays 0 in this report.
            var rows = report["listaVeiculos"].Select(r => $"{r["veiculo"]} {r["uf"]} {(DateTime)r["periodo"]:yyyy-MM} {r["circulacao"]} {r["evolucaoMes"]} {r["evolucaoAno"]} {r["posicao"]}");
            // Bimonthly: March against January; the same title in another state against its own year before.
            Assert.Equal(new[] { "Bimestral 913 Q1 2093-03 200 100 0 0", "Jornal 913 Q1 2093-02 200 100 0 0",
                "Jornal 913 Q1 2093-03 300 50 100 0", "Jornal 913 Q2 2093-03 650 0 100 0" }, rows);
            // Without the last two category codes, the label loses 'Revista Paga'.
            Assert.Equal("Controladas, Jornal Pago", (string)report["categoria"]);
        }

        [Fact]
        public void AStateFilterSplitsTheRegionalSalesByLocalityAndSaleType()
        {
            Insert();
            // Regional sale rows for two states. Only state 91301's row, 100 single copies and 50
            // subscriptions, fits the state filter used below.
            Db.MySql("INSERT INTO circulacao_jornal_regional_avulsa_assinatura VALUES (91301, 91301, 3, 2093, 100, 100, 50, 50), (91301, 91302, 3, 2093, 900, 900, 900, 900)");
            Db.MySql("INSERT INTO circulacao_jornal_regional (codPublicacao, codEstado, mes, ano, metropolitana, segDom) VALUES (91301, 91301, 3, 2093, 'S', 60), (91301, 91301, 3, 2093, 'N', 40)");
            // a 30-day month with 4 Sundays: the Sunday average counts once per Sunday
            Db.MySql("UPDATE circulacao_jornal_dias_da_semana SET domingo = 4, segunda = 5, terca = 5, quarta = 4, quinta = 4, sexta = 4, sabado = 4 WHERE codPublicacao = 91301 AND mes = 3 AND ano = 2093");
            Func<object, object, object, int, JToken> post = (venda, localidade, estado, media) => Post(new { relatorio = new[] { 1 }, meses = 1, periodo = new { completo = "2093-03-01" },
                periodoAnterior = new { }, veiculos = new[] { 91301 }, geoEstado = estado, tipoVenda = venda, tipoLocalidade = localidade, tipoMedia = media });

            // With the state filter, the regional sales are used: 100 single copies plus 50
            // subscriptions give 150, and tipoVenda 1 keeps the 100.
            var all = post(null, null, new[] { 91301 }, 0);
            Assert.Equal("Estado Q1 913", (string)all["estado"]);
            Assert.Equal(150, (int)all["listaVeiculos"].Single()["circulacao"]);
            Assert.Equal(100, (int)post(new[] { 1 }, null, new[] { 91301 }, 0)["listaVeiculos"].Single()["circulacao"]);
            // Locality true keeps the capital share: 60 of the 100 regional units is 60%, and 60%
            // of 150 is 90.
            Assert.Equal(90, (int)post(null, new[] { true }, new[] { 91301 }, 0)["listaVeiculos"].Single()["circulacao"]);
            // tipoMedia 1 returns no rows for this title.
            Assert.Empty(post(null, null, new[] { 91301 }, 1)["listaVeiculos"]);
        }
    }
}
