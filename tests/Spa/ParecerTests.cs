/*
 * Drives the opinion endpoints end to end over seeded SPA rows: listing and filtering, the
 * publication figures offered from the circulation data, saving an opinion with its agenda, saving
 * publications and report texts, approving, rejecting and cancelling, the look-ups and the
 * mailing. Every test starts with SpaData.Seed and adds opinions through SpaData.Opinion, so ids
 * and statuses are fixed. Post fails the test with the response body on any unsuccessful POST.
 * Mine keeps only opinions of members 92001 to 92099, so rows from other tests in the shared
 * database do not disturb list assertions.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Spa
{
    public class ParecerTests
    {
        /// <summary>
        /// Used where the answer body is not needed; the body becomes the failure message, so the
        /// server's error shows in the test output.
        /// </summary>
        private static void Post(string url, string json)
        {
            var response = Api.Send(HttpMethod.Post, url, json);
            if (!response.IsSuccessStatusCode)
                Assert.Fail(Api.Body(response));
        }

        /// <summary>
        /// The bounds match the member range that SpaData.Seed clears.
        /// </summary>
        private static JToken Mine(JToken list) => new JArray(list.Where(p => (int)p["idFiliado"] >= 92001 && (int)p["idFiliado"] <= 92099));

        [Fact]
        public void ListsFiltersAndReadsOpinions()
        {
            SpaData.Seed();
            // Opinion 92001 belongs to member 92002 with status 1; opinion 92002 belongs to member
            // 92001 with status 5.
            SpaData.Opinion(92001, 92002, 1, "2020-01-06");
            SpaData.Opinion(92002, 92001, 5, "2099-01-06");
            SpaData.Opinion(92003, 92001, 1, "2021-01-06");
            // Opinion 92003 gets two four-hour slots of user 92001 and one of user 92002.
            Db.Sql("SPA", "INSERT INTO AgendaAuditor VALUES (92003, 92001, '2021-01-06 08:00', '2021-01-06 12:00'), (92003, 92001, '2021-01-07 08:00', '2021-01-07 12:00'), (92003, 92002, '2021-01-06 08:00', '2021-01-06 12:00')");

            var all = Mine(Api.Get("parecer/"));
            // The list is in descending id order, which is not start order, since opinion 92002
            // starts latest.
            Assert.Equal(new[] { 92003, 92002, 92001 }, all.Select(p => (int)p["idParecer"]));
            // Entry 1 is opinion 92002, so member 92001's name and status 5's description are
            // expected.
            Assert.Equal("Editora 920 A|Revistas 920|Aguardando aprovação", $"{all[1]["filiado"]["nome"]}|{all[1]["circulacao"]["descricao"]}|{all[1]["statusParecer"]["descricao"]}");

            // An approver sees every opinion the filters let through; another user only those on his agenda, once each.
            var filter = "{'circulacoes':[{'idCirculacao':92001}],'status':[{'idStatusParecer':1}],'usuario':{'idUsuario':92001,'usuarioConfig':{'aprovar':";
            // The circulation and status 1 filters leave opinions 92001 and 92003; with aprovar
            // true the caller sees both.
            Assert.Equal(new[] { 92003, 92001 }, Mine(Api.Json(Api.Send(HttpMethod.Post, "parecer/", filter + "true}}}"))).Select(p => (int)p["idParecer"]));
            // With aprovar false only 92003 remains, where user 92001 has two slots but it is
            // still listed once.
            Assert.Equal(new[] { 92003 }, Mine(Api.Json(Api.Send(HttpMethod.Post, "parecer/", filter + "false}}}"))).Select(p => (int)p["idParecer"]));

            var parecer = Api.Get("parecer/92003");
            // Three four-hour slots over both auditors: 3 × 4 = 12 hours.
            Assert.Equal(12, (int)parecer["horasGastas"]);
            // Each auditor appears once, although user 92001 has two slots.
            Assert.Equal(new[] { "Ana 920", "Bia 920" }, parecer["auditores"].Select(u => (string)u["nome"]).OrderBy(n => n));

            // Opinion 92001 has status 1 and can be edited; opinion 92002 has status 5 and cannot.
            Assert.True((bool)Api.Get("parecer/canEdit/92001"));
            Assert.False((bool)Api.Get("parecer/canEdit/92002"));
        }

        [Fact]
        public void OffersTheSourceFiguresBesideTheSavedOnes()
        {
            SpaData.Seed();
            SpaData.Opinion(92001, 92001, 4, "2030-07-01");
            // Month m of 2030 (period m of a one-month periodicity) with its digital figures and editions 1 and 2.
            Db.MySql(@"DELETE FROM publicacao WHERE codPublicacao IN (92001, 92002); DELETE FROM circulacao_revista_complementar WHERE codPublicacao IN (92001, 92002);
                DELETE FROM tipo_periodicidade WHERE codTipoPeriodicidade = 92001; INSERT INTO tipo_periodicidade (codTipoPeriodicidade, qtdeMes) VALUES (92001, 1);
                INSERT INTO publicacao (codPublicacao, codFiliado, codCirculacao, nomePublicacao) VALUES (92001, 92001, 92001, 'Revista 920'), (92002, 92001, 92001, 'Almanaque 920');
                INSERT INTO circulacao_revista_complementar (codPublicacao, mes, idPeriodo, edicaoDigital, edicaoDigitalSemSobreposicao, nroEdicao1, edicao1, nroEdicao2, edicao2)
                VALUES (92001, 1, 1, 100, 80, 1, 1000, 2, 1200), (92001, 2, 2, 200, 50, 3, 900, 0, 0), (92001, 7, 7, 999, 999, 1, 9999, 0, 0), (92002, 3, 3, 0, 0, 1, 500, 0, 0);
                UPDATE circulacao_revista_complementar SET codTipoCirculacao = 92001, codTipoPeriodicidade = 92001, ano = 2030, anoFinal = 2030, edicao3 = 0, edicao4 = 0, edicao5 = 0 WHERE codPublicacao IN (92001, 92002)");
            // Only publication 92001 has saved figures, and only for modality 92001, with IJA
            // 1040; its third figure, 1033, equals (1000 + 1200 + 900) / 3.
            Db.Sql("SPA", @"INSERT INTO ParecerPublicacao VALUES (92001, 92001, 'Revista 920', 'RA-920', 1);
                INSERT INTO PublicacaoModalidade VALUES ((SELECT IdParecerPublicacao FROM ParecerPublicacao WHERE IdParecer = 92001), 92001, 1040, 1000, 1033)");

            // Both source publications of the member are offered, sorted by name.
            Assert.Equal(new[] { "Almanaque 920", "Revista 920" }, Api.Get("parecer/publicacoes/92001/92001/1/6/2030/").Select(p => (string)p["publicacao"]));

            var publicacoes = Api.Get("parecer/92001")["parecerPublicacoes"];
            // The almanaque has no saved figures, so its single modality takes the 500 of edition
            // 1 in month 3.
            var almanaque = publicacoes[0]["publicacaoModalidades"].Single();
            Assert.Equal(500, (int)almanaque["numeroIJA"]);
            // Months 1 and 2 only (month 7 is outside the period): digital (100*2 + 200*1) / 3, print (1000 + 1200 + 900) / 3.
            var revista = publicacoes[1]["publicacaoModalidades"].ToDictionary(m => (string)m["modalidade"]["descricao"]);
            Assert.Equal(new[] { "Avulsa 920", "Digital", "Digital sem sobreposição" }, revista.Keys);
            // The saved 1040 comes back selected, while the source figures come back unselected;
            // the sem sobreposição value is (80×2 + 50×1) / 3 = 70, and 400 / 3 = 133.3 is cut to
            // 133.
            Assert.Equal(new[] { "1040:True", "133:False", "70:False" }, revista.Values.Select(m => $"{m["numeroIJA"]}:{m["selected"]}"));
        }

        [Fact]
        public void SavesANewOpinionWithItsAgendaThenUpdatesIt()
        {
            SpaData.Seed();
            // Placeholder {0} takes the opinion id and {1} the agenda entries, both by plain text
            // replacement; id 0 asks for a new opinion.
            var json = "{'idParecer':{0},'tipoAuditoria':{'idTipoAuditoria':92001},'inicio':'2030-03-05T09:30:00','fim':'2030-03-06T18:00:00','circulacao':{'idCirculacao':92001},"
                + "'periodo':{'idPeriodo':92001},'ano':2030,'filiado':{'idFiliado':92001},'principalExecutivo':'Diretor 920','idResponsavel':92001,"
                + "'auditores':[{'idUsuario':92001,'agenda':[{1}]}]}";
            // Here {1} is the day digit, so each entry is a four-hour slot on that day.
            var entry = "{'idParecer':{0},'idUsuario':92001,'inicio':'2030-03-0{1}T08:00:00','fim':'2030-03-0{1}T12:00:00'}";

            // Two entries, on days 5 and 6, are sent; the answer is the new opinion's id.
            int id = (int)Api.Json(Api.Send(HttpMethod.Post, "parecer/save", json.Replace("{1}", entry.Replace("{1}", "5") + "," + entry.Replace("{1}", "6")).Replace("{0}", "0")));

            var parecer = Api.Get("parecer/" + id);
            // A new opinion starts at status 1, gets manager 92002 from the seeded Gerente row,
            // and counts 2 × 4 = 8 hours.
            Assert.Equal("1|92002|Diretor 920|8", $"{parecer["statusParecer"]["idStatusParecer"]}|{parecer["idGerente"]}|{parecer["principalExecutivo"]}|{parecer["horasGastas"]}");
            // The start comes back as a date only; the 09:30 that was sent is dropped.
            Assert.Equal(new DateTime(2030, 3, 5), (DateTime)parecer["inicio"]);

            // Resending with the id updates in place: the same id comes back, the executive is
            // renamed, and the agenda becomes the single day-9 entry.
            Assert.Equal(id, (int)Api.Json(Api.Send(HttpMethod.Post, "parecer/save", json.Replace("{1}", entry.Replace("{1}", "9")).Replace("{0}", id.ToString()).Replace("Diretor", "Diretora"))));
            parecer = Api.Get("parecer/" + id);
            Assert.Equal("Diretora 920", (string)parecer["principalExecutivo"]);
            Assert.Equal(new DateTime(2030, 3, 9, 8, 0, 0), (DateTime)parecer["auditores"][0]["agenda"].Single()["inicio"]);

            // an update without agenda entries leaves the opinion with none
            Assert.Equal(id, (int)Api.Json(Api.Send(HttpMethod.Post, "parecer/save", json.Replace("{1}", "").Replace("{0}", id.ToString()))));
            // The auditor list empties along with the agenda.
            Assert.Empty(Api.Get("parecer/" + id)["auditores"]);
        }

        [Fact]
        public void SavesThePublicationsWithTheirConformity()
        {
            SpaData.Seed();
            SpaData.Opinion(92001, 92001, 1, "2030-07-01");
            SpaData.Opinion(92002, 92001, 5, "2030-07-01");
            // Builds one modality, with numeroIJAOrigem equal to numeroIJA, inside its
            // publication.
            string Modalidade(int idParecer, int idPublicacao, string nome, int ija, int quavomex) =>
                $"{{'idModalidade':92001,'numeroIJA':{ija},'numeroIJAOrigem':{ija},'numeroQUAVOMEX':{quavomex},'parecerPublicacao':{{'idParecer':{idParecer},'idPublicacao':{idPublicacao},'publicacao':'{nome}'}}}}";

            // QUAVOMEX 1000 against IJA 1040 is -4.00 %, which conforms; against 1041 it is -4.10 %, which does not.
            Post("publicacaoModalidades/save", $"[{Modalidade(92001, 92001, "Revista 920", 1040, 1000)}, {Modalidade(92001, 92002, " Almanaque 920 ", 1041, 1000)}]");
            // Saving moved the opinion from status 1 to 4, and its result became 2 because the
            // almanaque does not conform.
            var parecer = Api.Get("parecer/92001");
            Assert.Equal(4, (int)parecer["statusParecer"]["idStatusParecer"]);
            Assert.Equal(2, (int)parecer["idResultado"]);
            // The padded almanaque name comes back trimmed, and the publications are listed by
            // name.
            Assert.Equal(new[] { "Almanaque 920:False", "Revista 920:True" }, parecer["parecerPublicacoes"].Select(p => $"{p["publicacao"]}:{p["conforme"]}"));

            // Saving again replaces the publications; only status 1 moves to 4.
            Post("publicacaoModalidades/save", $"[{Modalidade(92002, 92001, "Revista 920", 0, 0)}]");
            parecer = Api.Get("parecer/92002");
            // Status 5 stays unchanged.
            Assert.Equal(5, (int)parecer["statusParecer"]["idStatusParecer"]);
            // With both figures at zero the publication conforms, so the result becomes 1.
            Assert.Equal(1, (int)parecer["idResultado"]);
        }

        [Fact]
        public void SavesTheReportTextsOverTheTemplates()
        {
            SpaData.Seed();
            // The last argument sets result 1, which decides which template each item shows.
            SpaData.Opinion(92001, 92001, 4, "2030-07-01", 1);
            Db.Sql("SPA", @"DELETE FROM RelatorioTexto WHERE IdRelatorioItem BETWEEN 92001 AND 92009; DELETE FROM RelatorioItem WHERE IdRelatorioItem BETWEEN 92001 AND 92009;
                INSERT INTO RelatorioItem VALUES (92001, 'Resultados 920', 1), (92002, 'Fechamento 920', 2);
                INSERT INTO RelatorioTexto VALUES (92001, 92001, 1, 'Modelo conforme 920'), (92001, 92001, 2, 'Modelo não conforme 920'), (92002, 92001, 1, 'Fecho 920')");

            // The first save gives item 92002 an empty text.
            Post("parecerRelatorio/save", "[{'idParecer':92001,'idRelatorioItem':92001,'texto':'Primeiro 920','ordem':1},{'idParecer':92001,'idRelatorioItem':92002,'texto':'','ordem':2}]");
            // The second save sends only item 92001.
            Post("parecerRelatorio/save", "[{'idParecer':92001,'idRelatorioItem':92001,'texto':'Texto 920','ordem':1}]");

            // Saving report texts moved the opinion from status 4 to 5.
            Assert.Equal(5, (int)Api.Get("parecer/92001")["statusParecer"]["idStatusParecer"]);
            // Item 92002's empty text reads as its template, and the second save left that item in
            // place; the templates shown are those of result 1.
            Assert.Equal(new[] { "92001|Resultados 920|Texto 920|Modelo conforme 920", "92002|Fechamento 920|Fecho 920|Fecho 920" },
                Api.Get("textos/92001").Select(t => $"{t["idRelatorioItem"]}|{t["descricao"]}|{t["texto"]}|{t["modelo"]}").OrderBy(t => t));
        }

        [Fact]
        public void ApprovesRejectsAndCancels()
        {
            SpaData.Seed();
            SpaData.Opinion(92001, 92001, 5, "2030-07-01");
            SpaData.Opinion(92002, 92001, 5, "2030-07-01");
            SpaData.Opinion(92003, 92001, 4, "2030-07-01");
            Db.Sql("SPA", @"INSERT INTO ParecerPublicacao VALUES (92001, 92001, 'Revista 920', '', 1);
                INSERT INTO PublicacaoModalidade VALUES ((SELECT IdParecerPublicacao FROM ParecerPublicacao WHERE IdParecer = 92001), 92001, 10, 10, 10);
                INSERT INTO AgendaAuditor VALUES (92003, 92001, '2030-07-01 08:00', '2030-07-01 12:00'), (92003, 92001, '2030-07-02 08:00', '2030-07-02 12:00'), (92003, 92001, '2030-07-03 08:00', '2030-07-03 12:00')");
            // The approval below needs the publication row id, so it is read from the opinion.
            var idParecerPublicacao = (int)Api.Get("parecer/92001")["parecerPublicacoes"][0]["idParecerPublicacao"];

            Post("parecer/aprovar", $"[{{'idParecerPublicacao':{idParecerPublicacao},'idParecer':92001,'codigoRA':'RA 920'}}]");
            Post("parecer/rejeitar/92002", null);
            // The cancellation moment is the start of the second slot.
            Post("parecer/cancelar", "{'idParecer':92003,'dataCancelamento':'2030-07-02T08:00:00'}");

            var aprovado = Api.Get("parecer/92001");
            Assert.Equal(6, (int)aprovado["statusParecer"]["idStatusParecer"]);
            Assert.Equal("RA 920", (string)aprovado["parecerPublicacoes"][0]["codigoRA"]);
            Assert.Equal(7, (int)Api.Get("parecer/92002")["statusParecer"]["idStatusParecer"]);
            var cancelado = Api.Get("parecer/92003");
            Assert.Equal(3, (int)cancelado["statusParecer"]["idStatusParecer"]);
            // Only the slot that starts before the cancellation moment remains; the slot starting
            // exactly at it is removed too.
            Assert.Equal(new[] { new DateTime(2030, 7, 1, 8, 0, 0) }, cancelado["auditores"][0]["agenda"].Select(a => (DateTime)a["inicio"]));
        }

        [Fact]
        public void AnswersTheLookUpsAndTheLastAudit()
        {
            SpaData.Seed();
            // Circulation 12 gets a description ending in 920, yet the circulation list below
            // leaves it out.
            Db.MySql("DELETE FROM circulacao WHERE codCirculacao = 12; INSERT INTO circulacao VALUES (12, 'Excluída 920')");
            SpaData.Opinion(92001, 92001, 6, "2029-07-01");
            SpaData.Opinion(92002, 92001, 1, "2030-07-01");
            Db.Sql("SPA", "INSERT INTO AgendaAuditor VALUES (92002, 92002, '2030-07-01 08:00', '2030-07-01 12:00'), (92002, 92001, '2030-07-01 08:00', '2030-07-01 12:00')");

            Assert.Contains("Ordinária 920", Api.Get("tipoauditoria/").Select(t => (string)t["descricao"]));
            Assert.Contains("Aguardando aprovação", Api.Get("status/").Select(t => (string)t["descricao"]));
            Assert.Contains(Api.Get("periodo/"), p => (int)p["idPeriodo"] == 92001 && (int)p["mesFim"] == 6);
            Assert.Equal(new[] { "Revistas 920" }, Api.Get("circulacao/").Select(c => (string)c["descricao"]).Where(d => d.EndsWith("920")));
            Assert.Contains(Api.Get("filiado/"), f => (string)f["nome"] == "Editora 920 B");

            // Member 92001 has an approved opinion and a later scheduled one; the later one,
            // 92002, is answered.
            var ultima = Api.Get("ultimaAuditoria/92001");
            // Two four-hour slots give 8 hours.
            Assert.Equal("92002|8|Revistas 920", $"{ultima["idParecer"]}|{ultima["horasGastas"]}|{ultima["circulacao"]["descricao"]}");
            Assert.Equal(new[] { "Ana 920", "Bia 920" }, ultima["auditores"].Select(u => (string)u["nome"]));
            // An unknown member answers JSON null.
            Assert.Equal(JTokenType.Null, Api.Get("ultimaAuditoria/92099").Type);
        }

        [Fact]
        public void MailsTheOpinionWithTheSpaLoginAndKeepsTheMail()
        {
            SpaData.Seed();
            SpaData.Opinion(92001, 92001, 6, "2030-07-01");

            // The recipient field holds two addresses separated by a semicolon, plus a blind copy.
            var retorno = Api.Json(Api.Send(HttpMethod.Post, "parecer/email", "{'idParecer':92001,'enviarEmail':{'para':'editora@920.test; dir@920.test','copiaOculta':'arquivo@920.test','assunto':'Parecer 920','viagem':true,'corpo':'<p>Parecer da auditoria 920</p>'}}"));

            Assert.True((bool)retorno["resultado"]);
            var message = Mail.Find("Parecer da auditoria 920");
            // The mail is sent under the SPA login.
            Assert.Equal("spa@backend.test", message.Headers["X-Auth-Login"]);
            // The semicolon-separated field becomes two recipients.
            Assert.Equal(new[] { "editora@920.test", "dir@920.test" }, message.To.Mailboxes.Select(m => m.Address));
            // The blind copy shows up among the envelope recipients.
            Assert.Contains("arquivo@920.test", message.Headers["X-Envelope-To"]);
            // A successful send stores the mail details on the opinion.
            var email = Api.Get("parecer/92001")["enviarEmail"];
            Assert.Equal("Parecer 920", (string)email["assunto"]);
            Assert.True((bool)email["viagem"]);

            // A send that fails answers the error and keeps nothing.
            retorno = Api.Json(Api.Send(HttpMethod.Post, "parecer/email", "{'idParecer':92001,'enviarEmail':{'para':'não é endereço','assunto':'Outro 920','corpo':'x'}}"));
            Assert.False((bool)retorno["resultado"]);
            // The stored subject is still the one from the earlier successful send.
            Assert.Equal("Parecer 920", (string)Api.Get("parecer/92001")["enviarEmail"]["assunto"]);
        }
    }
}
