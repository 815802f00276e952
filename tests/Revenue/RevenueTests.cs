/*
 * Replaces all unit-value rows with two: one that ended on the last day of the previous month, and
 * an open-ended one starting this month. Then checks that the endpoint answers 200 with the open
 * row's 1.25.
 */
using System;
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
            var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            Db.Sql("REVENUE", "DELETE FROM [revenue].[dbo].[ubc]");
            Db.Sql("REVENUE", "INSERT INTO [revenue].[dbo].[ubc] ([idUbc], [startPeriod], [endPeriod], [value]) VALUES (1, '2000-01-01', @end, 0.5), (2, @month, NULL, 1.25)", new { end = month.AddDays(-1), month });

            var response = Api.Send(HttpMethod.Get, "revenue/ubc");

            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal(1.25f, (float)Api.Json(response));
        }
    }
}
