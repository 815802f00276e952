/*
 * Tests the follow-up panel of out-of-home campaigns: which campaigns each caller may list, a
 * campaign's step history, and what approving or rejecting a pending step does to the history and
 * to the mail sent. Every test calls Seed first, which rewrites the same rows in three databases,
 * so no test depends on another's leftovers. Approvals go straight to the controller through
 * Approve, which needs a host set before the call. History and rejections go through the in-memory
 * API.
 */
using Entities.Ooh;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using REST.Cysatix.Controllers.Ooh;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using Xunit;

namespace Tests.Ooh
{
    public class FollowUpPainelTests
    {
        /// <summary>Vehicle 91611 (affiliate 91611) runs campaign 91611 for itself and 91612 for contractor 91612; each
        /// has an auditor step and a pending step (91612 and 91613).</summary>
        private static void Seed()
        {
            // Status names 7 to 11 are reinserted because the assertions compare against them. The
            // auditor steps are by user 91611, whose login, seeded at the end, is the auditor
            // recipient the assertions expect.
            Db.Sql("OOH", @"DELETE FROM [mooh].[dbo].[StatusCampanha] WHERE [IdStatusCampanha] IN (7, 8, 9, 10, 11);
                DELETE FROM [mooh].[dbo].[Campanha] WHERE [IdCampanha] IN (91611, 91612);
                DELETE FROM [mooh].[dbo].[CampanhaFollowUp] WHERE [IdCampanha] IN (91611, 91612);
                DELETE FROM [mooh].[dbo].[Veiculo] WHERE [IdVeiculo] = 91611;
                DELETE FROM [mooh].[dbo].[VeiculoPI] WHERE [IdVeiculoPI] = 91611;
                DELETE FROM [mooh].[dbo].[Company] WHERE [idCompany] = 91611;
                INSERT INTO [mooh].[dbo].[StatusCampanha] VALUES (7, 'Enviado para aprovação'), (8, 'Recusada'), (9, 'Aguardando o veículo'), (10, 'Reprovada pelo veículo'), (11, 'Aceito pelo contratante');
                INSERT INTO [mooh].[dbo].[Veiculo] ([IdVeiculo], [Descricao], [IdCompany]) VALUES (91611, 'Telas 916', 91611);
                INSERT INTO [mooh].[dbo].[VeiculoPI] VALUES (91611, 'PI 916');
                INSERT INTO [mooh].[dbo].[Company] VALUES (91611, 91611);
                INSERT INTO [mooh].[dbo].[Campanha] ([IdCampanha], [IdStatusCampanha], [IdVeiculo], [IdVeiculoPI], [Titulo], [IdAnunciante], [CodigoFiliado])
                    VALUES (91611, 9, 91611, 91611, 'Própria 916', 91611, 91611), (91612, 9, 91611, 91611, 'Contratada 916', 91611, 91612);
                INSERT INTO [mooh].[dbo].[CampanhaFollowUp] ([IdCampanhaFollowUp], [IdStatusCampanha], [IdCampanha], [IdUsuario], [Usuario], [Auditor], [DataHora], [Observacao], [PossuiAprovacao], [Aprovado])
                    VALUES (91610, 7, 91611, 91611, 'Auditor', 1, '2020-01-01', 'Relatório 916', 0, 1), (91611, 7, 91612, 91611, 'Auditor', 1, '2020-01-01', 'Relatório 916', 0, 1),
                           (91612, 9, 91611, 91621, 'Vera', 0, '2020-01-02', 'http://rel/916', 1, NULL), (91613, 9, 91612, 91621, 'Vera', 0, '2020-01-02', 'ok', 1, NULL);");
            // The advertiser has two responsible entries. One is for the vehicle's own company,
            // stored with surrounding spaces that the expected recipient lists no longer contain.
            // The other is for contracting company 91612, with the vehicle flag off.
            Db.Sql("QUAVOMEX", @"DELETE FROM [cysatix].[dbo].[AnuncianteResponsavel] WHERE [IdAnunciante] = 91611;
                INSERT INTO [cysatix].[dbo].[AnuncianteResponsavel] ([IdAnunciante], [IdEmpresa], [IdUsuario], [Email], [Veiculo])
                    VALUES (91611, 91611, 91621, ' anun916@ooh.test ', 1), (91611, 91612, 91622, 'contrat916@ooh.test', 0)");
            Db.MySql("DELETE FROM users WHERE Id = 91611; INSERT INTO users (Id, login, nome) VALUES (91611, 'auditor916@ooh.test', 'Auditor')");
        }

        /// <summary>
        /// History is read as company 47 with profile 2, the same caller that lists both seeded
        /// campaigns in the first test.
        /// </summary>
        private static JToken History(int campaign) => Api.Post($"ooh/FollowUpPainel/{campaign}", new { idCompany = 47, idProfile = 2 });

        /// <summary>
        /// CodigoFiliado is set to the campaign id, so campaign 91611's step comes from the
        /// vehicle's own company 91611 and 91612's from company 91612. The approval test relies on
        /// that difference.
        /// </summary>
        private static FollowUp Step(int campaign, int step, int status, string title = "") => new FollowUp
        {
            IdCampanha = campaign, IdCampanhaFollowUp = step, IdStatusCampanha = status, IdAnunciante = 91611, CodigoFiliado = campaign,
            IdUsuario = 91621, Usuario = "Vera", EmailUsuario = "vera@ooh.test", Observacao = "Visto 916 " + campaign, Titulo = title
        };

        [Fact]
        public void ListsTheCampaignsEachUserMaySeeAndTheirHistory()
        {
            Seed();

            // The panel also returns campaigns outside this seed, so only ids 91610 to 91619 are
            // kept.
            var all = Api.Post("FollowUpPainel/FollowUpPainel", new { idCompany = 47, idProfile = 2 }).Where(c => (int)c["idCampanha"] / 10 == 9161);
            Assert.Equal(new[] { "Aguardando o veículo" }, all.Select(c => (string)c["statusCampanha"]).Distinct());
            Assert.Equal(2, all.Count());
            // Company 91612 sees only its contracted campaign through user 91622, who has a
            // responsible entry for it. User 91699 has none and gets an empty list.
            var contractor = Api.Post("FollowUpPainel/FollowUpPainel", new { idCompany = 91612, idUsername = 91622, idProfile = 6 });
            Assert.Equal(new[] { 91612 }, contractor.Select(c => (int)c["idCampanha"]));
            Assert.Empty(Api.Post("FollowUpPainel/FollowUpPainel", new { idCompany = 91612, idUsername = 91699, idProfile = 6 }));

            var history = History(91611);
            // Newest step first. As profile 2, no step is offered for approval, though step 91612
            // is stored with PossuiAprovacao set. The owning company with profile 3 gets a single
            // step, and that one is offered.
            Assert.Equal(new[] { 91612, 91610 }, history.Select(f => (int)f["idCampanhaFollowUp"]));
            Assert.All(history, f => Assert.False((bool)f["possuiAprovacao"]));
            // The newest step's note is a URL, and that step is flagged as a link.
            Assert.True((bool)history[0]["link"]);
            var own = Api.Post("ooh/FollowUpPainel/91611", new { idCompany = 91611, idProfile = 3 }).Single();
            Assert.True((bool)own["possuiAprovacao"]);
            // a campaign with no follow-up yet has no history to show
            Assert.Empty(Api.Post("ooh/FollowUpPainel/91699", new { idCompany = 91611, idProfile = 3 }));
        }

        private static Task<bool> Approve(int profile, FollowUp step)
        {
            // The action reads the request's host from HttpContext.Current before its first await; the in-memory server sets none.
            Api.AsIfHosted();
            // The action's task is returned without awaiting it. The finally therefore clears
            // HttpContext.Current once the synchronous part, which reads the host, has run.
            try { return new FollowUpPainelController().FollowUpAprovar(profile, 91611, step); }
            finally { HttpContext.Current = null; }
        }

        [Fact]
        public async Task ApprovalByTheContractingVehicleIsFinalAndOtherwiseForwarded()
        {
            Seed();
            Assert.Equal(JTokenType.Null, History(91611)[0]["aprovado"].Type); // also sets Api up before System.Web's first use

            // Campaign 91611's step comes from its own vehicle company, so acceptance is final: a
            // new step with status 11 is added and the pending step is marked approved. Mail goes
            // to the advertiser's trimmed address and the auditor, with the audit mailbox in copy.
            Assert.True(await Approve(3, Step(91611, 91612, 9, "Aceite 916")));
            var steps = History(91611);
            Assert.Equal(11, (int)steps[0]["idStatusCampanha"]);
            Assert.Equal("anun916@ooh.test,auditor916@ooh.test", (string)steps[0]["enviadoPara"]);
            Assert.True((bool)steps[0]["aprovado"]);
            Assert.True((bool)steps[1]["aprovado"]);
            var mail = Mail.Find("Aceite 916");
            Assert.Equal("[ACEITO] QUAVOMEX DOOH/OOH - Campanha follow-up - 91611", mail.Subject);
            Assert.Equal(new[] { "anun916@ooh.test", "auditor916@ooh.test" }, mail.To.Mailboxes.Select(m => m.Address));
            Assert.Equal("auditoria_ooh@portal.example", mail.Cc.Mailboxes.Single().Address);
            // Approving the same step a second time answers false.
            Assert.False(await Approve(3, Step(91611, 91612, 9)));

            // Campaign 91612's step comes from company 91612, so the approval is forwarded rather
            // than final. The new step has status 7, goes to the contractor and the auditor, and
            // still awaits an answer. Its mail carries the status and a link to the portal.
            Assert.True(await Approve(3, Step(91612, 91613, 9, "Encaminhada 916")));
            var step = History(91612)[0];
            Assert.Equal(7, (int)step["idStatusCampanha"]);
            Assert.Equal("contrat916@ooh.test,auditor916@ooh.test", (string)step["enviadoPara"]);
            Assert.Equal(JTokenType.Null, step["aprovado"].Type);
            var forwarded = Mail.Find("Encaminhada 916").HtmlBody;
            Assert.Contains("Status: Enviado para aprova", forwarded);
            Assert.Contains("https://local.portal.example/", forwarded);
        }

        [Fact]
        public void ARejectionAsksTheAuditorForARevision()
        {
            Seed();

            // Rejecting step 91613, whose status is 9, adds a step with status 10 sent only to the
            // auditor. A second rejection of the same step answers false.
            var body = Step(91612, 91613, 9);
            Assert.True((bool)Api.Post("ooh/FollowUpPainel/Rejeitar/91612", body));
            var step = History(91612)[0];
            Assert.Equal(10, (int)step["idStatusCampanha"]);
            Assert.Equal("auditor916@ooh.test", (string)step["enviadoPara"]);
            var mail = Mail.Find("Visto 916 91612");
            Assert.Equal("[SOLICITADO REVISÃO] QUAVOMEX DOOH/OOH - Campanha follow-up - 91612", mail.Subject);
            Assert.Equal("auditor916@ooh.test", mail.To.Mailboxes.Single().Address);
            Assert.False((bool)Api.Post("ooh/FollowUpPainel/Rejeitar/91612", body));

            // a rejection without a note still opens the next step
            var noNote = Step(91611, 91612, 7);
            // A step with status 7 rejects to status 8, here with a null note.
            noNote.Observacao = null;
            Assert.True((bool)Api.Post("ooh/FollowUpPainel/Rejeitar/91611", noNote));
            Assert.Equal(8, (int)History(91611)[0]["idStatusCampanha"]);
        }

        [Fact]
        public void AVehicleUserWithNoAdvertiserSeesTheCampaignsOnlyWhenAVehicleMailIsTheirs()
        {
            Seed();
            // The vehicle's mail column holds two addresses separated by a semicolon and a space,
            // and campaign 91611 is moved to status 7. Caller 91699 has no responsible entry, so
            // only the mail match can admit them.
            Db.Sql("OOH", @"UPDATE [mooh].[dbo].[Veiculo] SET [Email] = 'joana916@ooh.test; rui916@ooh.test' WHERE [IdVeiculo] = 91611;
                UPDATE [mooh].[dbo].[Campanha] SET [IdStatusCampanha] = 7 WHERE [IdCampanha] = 91611");
            JToken Campaigns(string email) => Api.Post("FollowUpPainel/FollowUpPainel", new { idCompany = 91611, idUsername = 91699, idProfile = 3, email });

            // The match ignores case and finds the second address in the list. Only 91611 comes
            // back, not 91612, which still has status 9.
            Assert.Equal(new[] { 91611 }, Campaigns("Rui916@ooh.test").Select(c => (int)c["idCampanha"]));
            // 'ana916' is contained in the first address, and 'joana_16' would match it if '_'
            // acted as a SQL LIKE single-character wildcard. Both being empty shows that part of
            // an address, or a pattern character, does not admit the caller.
            Assert.Empty(Campaigns("ana916@ooh.test"));
            Assert.Empty(Campaigns("joana_16@ooh.test"));
        }
    }
}
