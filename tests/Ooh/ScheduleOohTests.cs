using System;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Ooh
{
    public class ScheduleOohTests
    {
        [Fact]
        public void CountsTheCheckersOpenPointsPerCampaignOnTheRequestedDay()
        {
            OohData.Field();
            var today = DateTime.Today.ToString("yyyy-MM-dd");
            OohData.Schedule(91601, 91601, 91601, today);
            OohData.Schedule(91602, 91601, 91603, today);
            OohData.Schedule(91603, 91601, 91602, today, today);
            OohData.Schedule(91604, null, 91601, today);
            OohData.Schedule(91605, 91601, 91601, "2031-05-02");

            var campaigns = Api.Json(Api.Send(HttpMethod.Get, $"ooh/ScheduleOoh?IdUser=91601&Campaign=true&DateSchedule={today}"));
            Assert.Equal(200, (int)campaigns["statusCode"]);
            var row = campaigns["result"].Single();
            Assert.Equal(91601, (int)row["idCampaign"]);
            Assert.Equal("Campanha 916", (string)row["campaign"]);
            Assert.Equal(2, (int)row["qttPoints"]);

            var loose = Api.Json(Api.Send(HttpMethod.Post, "ooh/ScheduleOoh", $"{{\"idUser\":91601,\"campaign\":false,\"dateSchedule\":\"{today}\"}}"))["result"].Single();
            Assert.Null((int?)loose["idCampaign"]);
            Assert.Equal(1, (int)loose["qttPoints"]);

            var otherDay = Api.Json(Api.Send(HttpMethod.Get, "ooh/ScheduleOoh?IdUser=91601&Campaign=true&DateSchedule=2031-05-02"))["result"].Single();
            Assert.Equal(new DateTime(2031, 5, 2), (DateTime)otherDay["dateSchedule"]);
            Assert.Equal(1, (int)otherDay["qttPoints"]);

            var none = Api.Json(Api.Send(HttpMethod.Get, "ooh/ScheduleOoh?IdUser=91601&Campaign=true&DateSchedule=2031-05-03"));
            Assert.Equal(406, (int)none["statusCode"]);
            Assert.Empty(none["result"]);
        }
    }
}
