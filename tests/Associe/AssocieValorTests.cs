/*
 * Seeds the REVENUE unit-value table and one platform's fee ranges, vehicle counts and
 * contributions. It then checks that Associe/AssocieValor/91501 returns them ordered and converted
 * by the unit value in force. With 2000 as the unit value in force, every amount comes back at 20
 * times its stored value.
 */
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Associe
{
    public class AssocieValorTests
    {
        [Fact]
        public void ConvertsThePlatformFeeTableByTheUnitValueInForce()
        {
            // The whole ubc table is cleared, so only these two unit values exist: 10 up to 2001,
            // and 2000 from 2002 with no end.
            Db.Sql("REVENUE", "DELETE FROM [revenue].[dbo].[ubc]");
            Db.Sql("REVENUE", "INSERT INTO [revenue].[dbo].[ubc] ([idUbc], [startPeriod], [endPeriod], [value]) VALUES (1, '2000-01-01', '2001-12-31', 10), (2, '2002-01-01', NULL, 2000)");
            Db.Sql("REVENUE", "DELETE FROM [revenue].[dbo].[company_range_metric] WHERE [idPlataform] = 91501");
            // Rows 91501 and 91502 are in force from 2002. Row 91503 ended in 2001 and is expected
            // to be left out.
            Db.Sql("REVENUE", @"INSERT INTO [revenue].[dbo].[company_range_metric] ([idCompanyRangeMetric], [idPlataform], [startPeriod], [endPeriod], [range], [metric], [value], [manHour], [manHourSpecial]) VALUES
                (91501, 91501, '2002-01-01', NULL, 2, 50000, 20, 6, 9), (91502, 91501, '2002-01-01', NULL, 1, 10000, 10, 5, 7.5), (91503, 91501, '2000-01-01', '2001-12-31', 1, 10000, 1, 1, 1)");
            Db.Sql("REVENUE", "DELETE FROM [revenue].[dbo].[company_range_vehicle] WHERE [idPlataform] = 91501");
            Db.Sql("REVENUE", @"INSERT INTO [revenue].[dbo].[company_range_vehicle] ([idCompanyRangeVehicle], [idPlataform], [startPeriod], [endPeriod], [vehicle], [value]) VALUES
                (91501, 91501, '2002-01-01', NULL, 1, 3), (91502, 91501, '2002-01-01', NULL, 2, 2), (91503, 91501, '2002-01-01', NULL, 3, 2)");
            Db.Sql("REVENUE", "DELETE FROM [revenue].[dbo].[company_contribution] WHERE [idPlataform] = 91501");
            Db.Sql("REVENUE", "DELETE FROM [revenue].[dbo].[contribution] WHERE [idContribution] IN (91501, 91502)");
            Db.Sql("REVENUE", "INSERT INTO [revenue].[dbo].[contribution] ([idContribution], [contribution], [description]) VALUES (91501, 'Nacional915', 'Todo o pais'), (91502, 'Regional915', 'Um estado')");
            Db.Sql("REVENUE", @"INSERT INTO [revenue].[dbo].[company_contribution] ([idCompanyContribution], [idContribution], [idPlataform], [startPeriod], [endPeriod], [value], [contributionOrder]) VALUES
                (91501, 91501, 91501, '2002-01-01', NULL, 50, 2), (91502, 91502, 91501, '2002-01-01', NULL, 25, 1)");

            // Worked example: range 1 stores value 10, manHour 5 and manHourSpecial 7.5, which
            // come back as 200, 100 and 150.
            var valor = Api.Json(Api.Send(HttpMethod.Get, "Associe/AssocieValor/91501"));

            // The top-level manHour and manHourSpecial equal those of the range listed first,
            // metric 10000.
            Assert.Equal(100f, (float)valor["manHour"]);
            Assert.Equal(150f, (float)valor["manHourSpecial"]);
            // Ranges are expected by ascending metric, the reverse of their insertion order.
            Assert.Equal(new[] { "10000:200:100:150", "50000:400:120:180" },
                valor["companyRangeMetric"].Select(r => $"{r["metric"]}:{r["value"]}:{r["manHour"]}:{r["manHourSpecial"]}"));
            // Vehicle 1 (3) and vehicle 3 (2) come back as 60 and 40. Vehicle 2, stored with the
            // same value as vehicle 3, is not expected in the list.
            Assert.Equal(new[] { "1:60", "3:40" }, valor["companyRangeVehicle"].Select(v => $"{v["vehicle"]}:{v["value"]}"));
            // Contributions follow contributionOrder, so Regional915 (1) comes before Nacional915
            // (2), and their values 25 and 50 become 500 and 1000.
            Assert.Equal(new[] { "Regional915:Um estado:500", "Nacional915:Todo o pais:1000" },
                valor["companyContribution"].Select(c => $"{c["contribution"]}:{c["description"]}:{c["value"]}"));
        }
    }
}
