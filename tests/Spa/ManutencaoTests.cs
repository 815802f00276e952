/*
 * Exercises the maintenance endpoints of the SPA service: reading and saving the report template
 * texts kept per circulation and item, and importing legacy opinions from the MySQL tables into
 * the SPA database. Each test deletes and reinserts its own 920xx rows first, so repeated runs
 * start from the same state. The checks then go through the API answers, not through the tables.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Spa
{
    public class ManutencaoTests
    {
        [Fact]
        public void ReadsAndSavesTheTemplateTexts()
        {
            // Texts are deleted before their items, and results 1 and 2 are recreated because the
            // text descriptions read back below come from them.
            Db.Sql("SPA", @"DELETE FROM RelatorioTexto WHERE IdRelatorioItem BETWEEN 92001 AND 92009; DELETE FROM RelatorioItem WHERE IdRelatorioItem BETWEEN 92001 AND 92009;
                DELETE FROM Resultado WHERE IdResultado IN (1, 2);
                INSERT INTO Resultado VALUES (1, 'Conforme'), (2, 'Não conforme');
                INSERT INTO RelatorioItem VALUES (92001, 'Resultados 920', 1), (92002, 'Fechamento 920', 2);
                INSERT INTO RelatorioTexto VALUES (92001, 92001, 2, 'Não conforme 920'), (92001, 92001, 1, 'Conforme 920'), (92002, 92001, 1, 'Fecho 920'), (92001, 92002, 1, 'Outra circulação 920')");

            // Only the seeded item is checked because the item table is shared with other data.
            Assert.Contains(Api.Get("relatorioItem/"), i => (int)i["idRelatorioItem"] == 92002 && (string)i["descricao"] == "Fechamento 920" && (int)i["ordem"] == 2);
            // Conforme comes back first although it was inserted second, so the answer is sorted,
            // not in insertion order.
            var textos = Api.Get("relatorioItem/92001/92001");
            Assert.Equal(new[] { "Conforme:Conforme 920", "Não conforme:Não conforme 920" }, textos.Select(t => $"{t["descricao"]}:{t["texto"]}"));

            // The edited text is updated, the new one inserted, the emptied one kept.
            var salvar = new JArray(
                new JObject { ["idRelatorioTexto"] = textos[0]["idRelatorioTexto"], ["idRelatorioItem"] = 92001, ["idCirculacao"] = 92001, ["idResultado"] = 1, ["texto"] = "Conforme revisto 920" },
                new JObject { ["idRelatorioTexto"] = textos[1]["idRelatorioTexto"], ["idRelatorioItem"] = 92001, ["idCirculacao"] = 92001, ["idResultado"] = 2, ["texto"] = "" },
                new JObject { ["idRelatorioTexto"] = null, ["idRelatorioItem"] = 92002, ["idCirculacao"] = 92001, ["idResultado"] = 2, ["texto"] = "Fecho não conforme 920" });
            // The first two entries reuse the ids just read, so they update; the null id makes the
            // third a new row.
            Assert.True(Api.Send(HttpMethod.Post, "relatorioItem/save", salvar.ToString()).IsSuccessStatusCode);

            // Results 1 and 2 still come back in that order, the first one now carrying its
            // revised text.
            Assert.Equal(new[] { "Conforme revisto 920", "Não conforme 920" }, Api.Get("relatorioItem/92001/92001").Select(t => (string)t["texto"]));
            // The new row, saved with item 92002 and circulation 92001, appears under this route,
            // so the route takes the circulation first; the row of circulation 92002 stays out.
            Assert.Equal(new[] { "Fecho 920", "Fecho não conforme 920" }, Api.Get("relatorioItem/92001/92002").Select(t => (string)t["texto"]));
        }

        [Fact]
        public void ImportsTheLegacyOpinions()
        {
            SpaData.Seed();
            // Legacy opinion 92051 comes with agenda rows, auditor days, status history, two
            // publication rows, a subitem with HTML text and a permission row; 92052 differs from
            // it, among other things, in circulation 12, and must not appear afterwards.
            Db.MySql(@"DELETE FROM spa_principal WHERE id_pa_principal IN (92051, 92052); DELETE FROM spa_agenda WHERE id_pa_principal = 92051;
                DELETE FROM spa_agenda_auditores WHERE id_pa_principal = 92051; DELETE FROM spa_status_historico WHERE id_pa_principal = 92051;
                DELETE FROM spa_publicacao WHERE id_pa_principal = 92051; DELETE FROM spa_resultado WHERE id_resultado = 92001;
                DELETE FROM spa_subitem WHERE id_subitem = 92001; DELETE FROM spa_item_subitem WHERE id_pa_principal = 92051;
                DELETE FROM spa_usuario_permissao WHERE usuario_id = 92003; DELETE FROM publicacao WHERE codPublicacao = 92001;
                INSERT INTO publicacao (codPublicacao, codFiliado, codCirculacao, nomePublicacao) VALUES (92001, 92001, 92001, 'Revista 920');
                INSERT INTO spa_principal VALUES (92051, 92002, 92001, 92001, 2019, 92001, 92001, 'Diretor 920', 'Diretor', ' Rita 920 ', NULL, NULL),
                                                 (92052, 92002, 12, 92001, 2019, 92001, 92001, 'Outro 920', '', '', '', '');
                INSERT INTO spa_agenda VALUES (92051, '2019-03-01 09:00', '2019-03-02 18:00', '2019-01-01'), (92051, '2019-03-04 09:00', '2019-03-05 18:00', '2019-02-01');
                INSERT INTO spa_agenda_auditores VALUES (92051, 92001, '2019-03-04', 'M'), (92051, 92001, '2019-03-05', 'T');
                INSERT INTO spa_status_historico VALUES (92051, 1, '2019-03-04 10:00'), (92051, 3, '2019-04-01 10:00');
                INSERT INTO spa_resultado VALUES (92001, 'Conforme');
                INSERT INTO spa_publicacao VALUES (92051, 92001, 1, 92001, 92001, 1040, NULL), (92051, 92001, 2, 92001, 92001, 1000, 'RA-920');
                INSERT INTO spa_subitem VALUES (92001, 'Fechamento', 3);
                INSERT INTO spa_item_subitem VALUES (92051, 92001, '<p>Fim&nbsp;da auditoria 920</p>');
                INSERT INTO spa_usuario_permissao VALUES (92003, 'S', 'N', 'N', 'S')");

            // The import answers 204 No Content.
            Assert.Equal(HttpStatusCode.NoContent, Api.Send(HttpMethod.Post, "importar/pareceres").StatusCode);

            var parecer = Api.Json(Api.Send(HttpMethod.Get, "parecer/92051"));
            // The imported status is 6, although the last legacy history entry carries 3.
            Assert.Equal(6, (int)parecer["statusParecer"]["idStatusParecer"]);
            // The legacy result Conforme becomes local result 1.
            Assert.Equal(1, (int)parecer["idResultado"]);
            Assert.Equal(92001, (int)parecer["idResponsavel"]);
            // The start is the day of the second legacy agenda row, the day the auditor entries
            // also begin, and the time of day is dropped.
            Assert.Equal(new DateTime(2019, 3, 4), (DateTime)parecer["inicio"]);
            // The surrounding spaces of the legacy name are trimmed.
            Assert.Equal("Rita 920", (string)parecer["responsavelCirculacao"]);
            // The days marked M and T become slots starting at 8:00 and 13:00, and both land on
            // one auditor.
            Assert.Equal(new[] { new DateTime(2019, 3, 4, 8, 0, 0), new DateTime(2019, 3, 5, 13, 0, 0) }, parecer["auditores"].Single()["agenda"].Select(a => (DateTime)a["inicio"]).OrderBy(d => d));
            // The two legacy rows of publication 92001 merge into one publication with one
            // modality: IJA 1040 comes from the first row, QUAVOMEX 1000 and the RA code from the
            // second.
            var publicacao = parecer["parecerPublicacoes"].Single();
            Assert.Equal("RA-920", (string)publicacao["codigoRA"]);
            Assert.True((bool)publicacao["conforme"]);
            var modalidade = publicacao["publicacaoModalidades"].Single();
            Assert.Equal(1040, (int)modalidade["numeroIJA"]);
            Assert.Equal(1000, (int)modalidade["numeroQUAVOMEX"]);
            var relatorio = parecer["parecerRelatorios"].Single();
            // The subitem's text lands on report item 9, with the p tags stripped and the &nbsp;
            // entity turned into a plain space.
            Assert.Equal(9, (int)relatorio["idRelatorioItem"]);
            Assert.Equal("Fim da auditoria 920", (string)relatorio["texto"]);
            Assert.DoesNotContain(Api.Json(Api.Send(HttpMethod.Get, "parecer/")), p => (int)p["idParecer"] == 92052);

            // The legacy S/N permission row of user 92003 becomes settings, with S read as true
            // and N as false.
            var config = Api.Json(Api.Send(HttpMethod.Get, "usuario/92003"))["usuarioConfig"];
            Assert.True((bool)config["agendar"]);
            Assert.False((bool)config["elaborar"]);
            Assert.True((bool)config["manutencao"]);
        }
    }
}
