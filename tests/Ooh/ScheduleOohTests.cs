/*
 * Checks the checker's schedule for today: per campaign it counts scheduled points not yet
 * verified, and the campaign=false request returns the entries with no campaign. Field runs first
 * because it clears the checker's schedule. A checker with only a future entry gets 406 and an
 * empty result.
 */
using System;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Ooh
{
    public class ScheduleOohTests
    {
        [Fact]
        public void CountsTheCheckersOpenPointsOfTodayPerCampaign()
        {
            OohData.Field();
            Db.Sql("OOH", @"DELETE FROM [mooh].[dbo].[Campanha] WHERE [IdCampanha] = 91602;
                INSERT INTO [mooh].[dbo].[Campanha] ([IdCampanha], [IdStatusCampanha], [IdVeiculo], [Titulo], [Anunciante]) VALUES (91602, 3, 91601, 'Campanha 916 B', 'Anunciante 916')");
            OohData.Schedule(91605, 91601, 91601, "2031-05-02");
            var none = Api.Get("ooh/ScheduleOoh?IdUser=91601&Campaign=true");
            Assert.Equal(406, (int)none["statusCode"]);
            Assert.Empty(none["result"]);

            var today = DateTime.Today.ToString("yyyy-MM-dd");
            OohData.Schedule(91601, 91601, 91601, today);
            OohData.Schedule(91602, 91601, 91603, today);
            OohData.Schedule(91603, 91601, 91602, today, today);
            OohData.Schedule(91604, null, 91601, today);
            OohData.Schedule(91606, 91602, 91601, today);

            var campaigns = Api.Get("ooh/ScheduleOoh?IdUser=91601&Campaign=true");
            Assert.Equal(200, (int)campaigns["statusCode"]);
            // Campaign 91601 has three of today's entries, but entry 91603 carries a verification
            // time and is not counted, leaving 2; the 2031 entry is not today and does not count
            // either.
            Assert.Equal(new[] { "91601 Campanha 916 2", "91602 Campanha 916 B 1" },
                campaigns["result"].Select(r => $"{r["idCampaign"]} {r["campaign"]} {r["qttPoints"]}").OrderBy(r => r));
            Assert.Equal(DateTime.Today, (DateTime)campaigns["result"][0]["dateSchedule"]);

            var loose = Api.Post("ooh/ScheduleOoh", new { idUser = 91601, campaign = false })["result"].Single();
            Assert.Null((int?)loose["idCampaign"]);
            Assert.Equal(1, (int)loose["qttPoints"]);
        }
    }
}
