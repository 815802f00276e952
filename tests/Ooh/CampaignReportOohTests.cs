/*
 * Checks the campaign report: per campaign it counts checker 91601's scheduled checks as previsto
 * and those with a verification time as realizado, next to the title, vehicle description and end
 * date. The fixture runs first because it clears that checker's schedule rows.
 */
using System;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Ooh
{
    public class CampaignReportOohTests
    {
        [Fact]
        public void CountsTheScheduledAndTheVerifiedChecksPerCampaign()
        {
            OohData.Field();
            Db.Sql("OOH", @"DELETE FROM [mooh].[dbo].[Campanha] WHERE [IdCampanha] = 91631;
                INSERT INTO [mooh].[dbo].[Campanha] ([IdCampanha], [IdStatusCampanha], [IdVeiculo], [Titulo], [Anunciante], [DataInicio], [DataFim])
                    VALUES (91631, 5, 91601, 'Relatório 916', 'Anunciante 916', '2031-05-01', '2031-05-31')");
            // Of campaign 91631's three entries only this one is verified, giving previsto 3 and
            // realizado 1.
            OohData.Schedule(91631, 91631, 91601, "2031-05-02", "2031-05-02 10:00");
            OohData.Schedule(91632, 91631, 91603, "2031-05-02");
            OohData.Schedule(91633, 91631, 91601, "2031-05-09");
            // An entry with no campaign must not come back as a campaign with id 0.
            OohData.Schedule(91634, null, 91601, "2031-05-09", "2031-05-09 10:00");
            OohData.Schedule(91635, 91601, 91601, "2031-05-09");

            var report = Api.Json(Api.Send(HttpMethod.Get, "ooh/CampaignReportOoh"));
            var campaign = report.Single(c => (int)c["idCampanha"] == 91631);
            Assert.Equal("Relatório 916", (string)campaign["titulo"]);
            Assert.Equal("Painéis 916", (string)campaign["veiculo"]);
            Assert.Equal(new DateTime(2031, 5, 31), (DateTime)campaign["dataFim"]);
            Assert.Equal(3, (int)campaign["previsto"]);
            Assert.Equal(1, (int)campaign["realizado"]);
            Assert.DoesNotContain(report, c => (int)c["idCampanha"] == 0);
            Assert.Equal(1, (int)report.Single(c => (int)c["idCampanha"] == 91601)["previsto"]);
        }
    }
}
