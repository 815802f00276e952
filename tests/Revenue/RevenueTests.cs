using System.Net;
using System.Net.Http;
using Xunit;

namespace Tests.Revenue
{
    public class RevenueTests
    {
        [Fact]
        public void AnswersTheUnitValueInForce()
        {
            Db.Sql("REVENUE", "DELETE FROM [revenue].[dbo].[ubc]");
            Db.Sql("REVENUE", "INSERT INTO [revenue].[dbo].[ubc] ([idUbc], [startPeriod], [endPeriod], [value]) VALUES (1, '2000-01-01', '2001-12-31', 0.5), (2, '2002-01-01', NULL, 1.25)");

            var response = Api.Send(HttpMethod.Get, "revenue/ubc");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal(1.25f, (float)Api.Json(response));
        }
    }
}
