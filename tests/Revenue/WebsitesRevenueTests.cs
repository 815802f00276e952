/*
 * Checks the website revenue endpoints: the range of periods offered, each company's monthly
 * revenue worked out from certified page views and rate tables, saving a billed list, and the
 * per-site breakdown. Insert rewrites the rate, bonus and billing rows for platform 91401 and
 * clears the whole ubc table, so each test starts from the same rates.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Revenue
{
    public class WebsitesRevenueTests
    {
        // Platform 91401, companies 91401 (two sites, 10% off) and 91402 (one site, billed before); page views of 2091-01.
        // Each rate and the bonus also has a row ending in 2091 that the open-ended row outranks.
        private static void Insert()
        {
            Db.Sql("WEB", "DELETE FROM [webaudit].[dbo].[metrics_audit_web_certified] WHERE [idWebsite] IN (91401, 91402, 91403)");
            Db.Sql("WEB", "DELETE FROM [webaudit].[dbo].[website] WHERE [idWebsite] IN (91401, 91402, 91403)");
            Db.Sql("WEB", "DELETE FROM [webaudit].[dbo].[company] WHERE [idCompany] IN (91401, 91402)");
            Db.Sql("WEB", "INSERT INTO [webaudit].[dbo].[company] ([idCompany], [idInstitute], [company]) VALUES (91401, 1, 'Editora A 914'), (91402, 1, 'Editora B 914')");
            Db.Sql("WEB", "INSERT INTO [webaudit].[dbo].[website] ([idWebsite], [idCompany], [idWebsiteStatus], [brand], [website]) VALUES (91401, 91401, 1, 'A1', 'a1.test'), (91402, 91401, 1, 'A2', 'a2.test'), (91403, 91402, 1, 'B1', 'b1.test')");
            // The weekly row with 5000 is not counted. Company 91401's 1000 page views are its two
            // monthly rows, 600 + 400.
            Db.Sql("WEB", "INSERT INTO [webaudit].[dbo].[metrics_audit_web_certified] ([idWebsite], [lastDay], [idWeek], [pageView]) VALUES (91401, '2091-01-31', NULL, 600), (91402, '2091-01-31', NULL, 400), (91401, '2091-01-31', 1, 5000), (91403, '2091-01-31', NULL, 300)");

            Db.Sql("REVENUE", "DELETE FROM [revenue].[dbo].[ubc]");
            Db.Sql("REVENUE", "INSERT INTO [revenue].[dbo].[ubc] ([idUbc], [startPeriod], [endPeriod], [value]) VALUES (91401, '2091-01-01', NULL, 100)");
            Db.Sql("REVENUE", "DELETE FROM [revenue].[dbo].[company_range_metric] WHERE [idPlataform] = 91401");
            // Three open-ended ranges with metrics 500, 2000 and 10000 are priced 10, 20 and 30,
            // with man-hour rates 2, 4 and 6. The closed range-1 row priced 99 loses to the
            // open-ended one.
            Db.Sql("REVENUE", "INSERT INTO [revenue].[dbo].[company_range_metric] ([idCompanyRangeMetric], [idPlataform], [startPeriod], [endPeriod], [range], [metric], [value], [manHour]) VALUES (91401, 91401, '2091-01-01', NULL, 1, 500, 10, 2), (91402, 91401, '2091-01-01', NULL, 2, 2000, 20, 4), (91403, 91401, '2091-01-01', NULL, 3, 10000, 30, 6), (91404, 91401, '2091-01-01', '2091-12-31', 1, 500, 99, 99)");
            Db.Sql("REVENUE", "DELETE FROM [revenue].[dbo].[company_range_vehicle] WHERE [idPlataform] = 91401");
            Db.Sql("REVENUE", "INSERT INTO [revenue].[dbo].[company_range_vehicle] ([idCompanyRangeVehicle], [idPlataform], [startPeriod], [endPeriod], [vehicle], [value]) VALUES (91401, 91401, '2091-01-01', NULL, 1, 5), (91402, 91401, '2091-01-01', '2091-12-31', 1, 50)");
            Db.Sql("REVENUE", "DELETE FROM [revenue].[dbo].[company_bonus] WHERE [idPlataform] = 91401");
            Db.Sql("REVENUE", "INSERT INTO [revenue].[dbo].[company_bonus] ([idPlataform], [idCompany], [startPeriod], [value], [prefixed], [exchange]) VALUES (91401, 91401, '2091-01-01', 10, 0, 0)");
            Db.Sql("REVENUE", "INSERT INTO [revenue].[dbo].[company_bonus] ([idPlataform], [idCompany], [startPeriod], [endPeriod], [value], [prefixed], [exchange]) VALUES (91401, 91401, '2091-01-01', '2091-12-31', 5, 0, 0)");
            Db.Sql("REVENUE", "DELETE FROM [revenue].[dbo].[company_revenue_website] WHERE [idCompany] IN (91401, 91402)");
            // Company 91402 was billed at range 3, for a total of 36, in the month before the
            // period the revenue test asks for.
            Db.Sql("REVENUE", @"INSERT INTO [revenue].[dbo].[company_revenue_website] ([idCompany], [periodRevenue], [periodRangeChanged], [qttWebsites], [rangePageViews], [rangePageViewsBilled],
                [valuePageViews], [valuePageViewsBilled], [valueVehicle], [valueManHour], [valueTotal], [valueTotalBilled], [newWebsite]) VALUES (91402, '2091-02-01', '2090-12-31', 1, 3, 3, 30, 30, 0, 6, 36, 36, 0)");
        }

        private static JToken Post(string route, object body) =>
            Api.Json(Api.Send(HttpMethod.Post, "revenue/website/" + route, JToken.FromObject(body).ToString()));

        [Fact]
        public void OffersThePeriodsFrom2015ToNextMonth()
        {
            var period = Api.Json(Api.Send(HttpMethod.Get, "revenue/website/getperiod"));
            var next = DateTime.Today.AddMonths(1);

            // The last month offered is the month after today's.
            Assert.Equal(new[] { 1, 2015, next.Month, next.Year }, new[] { "primeiroMes", "primeiroAno", "ultimoMes", "ultimoAno" }.Select(k => (int)period[k]));
        }

        [Fact]
        public void ComputesTheRevenueOfAMonthNotBilledYet()
        {
            Insert();

            var revenue = Post("getrevenue", new { Period = "2091-03-01", IdPlataform = 91401 });

            Assert.True((bool)revenue["notBilled"]);
            var a = revenue["listCompanies"].Single(c => (int)c["idCompany"] == 91401);
            Assert.Equal("Editora A 914", (string)a["company"]);
            // Company 91401 has 1000 views, which fall in range 2 at price 20. It adds the vehicle
            // value 5 and man hours of 4 per site for 2 sites, 8, for a total of 33. The 10% bonus
            // bills 29.7.
            Assert.Equal(1000, (long)a["pageViews"]);
            Assert.Equal(new[] { 2f, 20f, 20f, 5f, 8f, 33f, 29.7f }, new[] { "rangePageViewsBilled", "valuePageViews", "valuePageViewsBilled", "valueVehicle", "valueManHour", "valueTotal", "valueTotalBilled" }.Select(k => (float)a[k]));
            Assert.Equal("bg-light-purple", (string)a["css"]);
            Assert.Equal(new DateTime(2091, 2, 1), (DateTime)a["periodAuditService"]);

            // Billed at range 3 the month before: one month lower keeps the billed range and its date.
            var b = revenue["listCompanies"].Single(c => (int)c["idCompany"] == 91402);
            Assert.False((bool)b["newWebsite"]);
            Assert.False((bool)b["increase"]);
            // 300 views fall in range 1 at 10, but billing keeps range 3 at 30, and man hours take
            // that range's 6. With one site the vehicle value is 0, so the total is 10 + 6 = 16
            // and the billed total 30 + 6 = 36. With no bonus row, the bonus is 0.00%.
            Assert.Equal(new[] { 1f, 3f, 10f, 30f, 0f, 6f, 16f, 36f }, new[] { "rangePageViews", "rangePageViewsBilled", "valuePageViews", "valuePageViewsBilled", "valueVehicle", "valueManHour", "valueTotal", "valueTotalBilled" }.Select(k => (float)b[k]));
            Assert.Equal(new DateTime(2090, 12, 31), (DateTime)b["periodRangeChanged"]);
            Assert.Equal("0.00%", (string)b["bonus"]);
        }

        [Fact]
        public void SavesTheBilledListAndListsItBack()
        {
            Insert();
            // The saved values repeat what was computed for company 91401, under a later month
            // that has no metrics.
            var billed = new[] { new { IdCompany = 91401, PeriodRevenue = "2091-06-01", PeriodAuditService = "2091-05-01", PeriodWebsiteBilled = "2091-04-30", PeriodRangeChanged = "2091-04-30",
                QttWebsites = 2, RangePageViews = 2, RangePageViewsBilled = 2, pageViews = 1000, ValuePageViews = 20, ValuePageViewsBilled = 20, ValueVehicle = 5, ValueManHour = 8,
                ValueTotal = 33, ValueTotalBilled = 29.7, Increase = true, Bonus = "10.00%", NewWebsite = false } };

            Assert.Equal("OK", (string)Post("create", billed));

            var revenue = Post("getrevenue", new { Period = "2091-06-01", IdPlataform = 91401 });
            // Once a month has a saved list, getrevenue returns it as billed, with the saved
            // values and a different css class.
            Assert.False((bool)revenue["notBilled"]);
            var a = revenue["listCompanies"].Single();
            Assert.Equal("Editora A 914", (string)a["company"]);
            Assert.Equal(29.7f, (float)a["valueTotalBilled"]);
            Assert.True((bool)a["increase"]);
            Assert.Equal("bg-light-blue", (string)a["css"]);
        }

        [Fact]
        public void BreaksTheRevenueDownByWebsite()
        {
            Insert();

            // The breakdown is asked for the month-end date the metrics were stored under.
            var revenue = Post("getwebsitesrevenue", new { Period = "2091-01-31", IdPlataform = 91401, IdCompany = 91401 });

            Assert.Equal("Editora A 914", (string)revenue["company"]["name"]);
            Assert.Equal(2, (int)revenue["company"]["qttWebsites"]);
            Assert.Equal(10f, (float)revenue["company"]["bonus"]);
            var sites = revenue["listWebsites"];
            Assert.Equal(new[] { 91401, 91402 }, sites.Select(s => (int)s["idWebsite"]));
            // 600 and 400 of 1000 give 60% and 40%. The vehicle value 5 falls on the second site
            // only, and the man-hour value 8 splits 4 and 4.
            Assert.Equal(new[] { 60f, 40f }, sites.Select(s => (float)s["pageViewsPercent"]));
            Assert.Equal(new[] { 0f, 5f }, sites.Select(s => (float)s["valueVehicle"]));
            Assert.Equal(new[] { 4f, 4f }, sites.Select(s => (float)s["valueManHour"]));
        }
    }
}
