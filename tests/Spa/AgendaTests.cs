/*
 * Seeds two opinions and four agenda slots, then reads the schedule endpoint once for one auditor
 * and once for everyone, checking the opinion id, title, colour and auditor name of each event.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Spa
{
    public class AgendaTests
    {
        [Fact]
        public void ShowsTheOwnScheduleOrEveryAuditorsOne()
        {
            SpaData.Seed();
            SpaData.Opinion(92001, 92001, 1, "2030-07-01");
            SpaData.Opinion(92002, 92002, 1, "2030-08-01");
            Db.Sql("SPA", @"INSERT INTO AgendaAuditor VALUES (92001, 92001, '2030-07-01 08:00', '2030-07-01 12:00'), (92001, 92001, '2030-07-01 13:00', '2030-07-01 17:00'),
                (92002, 92002, '2030-08-01 08:00', '2030-08-01 12:00'), (92002, 92003, '2030-08-01 08:00', '2030-08-01 12:00')");

            // With false the caller gets only his own slots, both attached to opinion 92001.
            var own = Api.Json(Api.Send(HttpMethod.Get, "agenda/92001/false"));
            Assert.Equal(2, own.Count());
            Assert.All(own, e =>
            {
                Assert.Equal(92001, (int)e["id"]);
                Assert.Equal("Editora 920 A", (string)e["title"]);
                Assert.Equal("#920001", (string)e["color"]);
                Assert.Equal("Ana 920", (string)e["auditor"]);
            });

            // Everyone's schedule; an auditor without SPA settings (92003) shows nothing.
            var all = Api.Json(Api.Send(HttpMethod.Get, "agenda/92001/true")).Where(e => (int)e["idAuditor"] / 10 == 9200).ToList();
            // The integer division keeps ids 92000 to 92009, so rows of other tests in the shared
            // database are ignored, and sorting makes the answer's order irrelevant.
            Assert.Equal(new[] { 92001, 92001, 92002 }, all.Select(e => (int)e["idAuditor"]).OrderBy(i => i));
            Assert.Contains(all, e => (string)e["title"] == "Editora 920 B" && (string)e["color"] == "#920002" && (int)e["id"] == 92002);
        }
    }
}
