/*
 * Exercises the revenue/discounts endpoints across three databases. Platforms come from one,
 * companies and websites from another, and stored discounts from a third. Get and Post add the
 * route prefix and parse the JSON answer. The ids 91402 and 91411 used by the later tests are the
 * ones the first test seeds.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Revenue
{
    public class DescontosRevenueTests
    {
        private static JToken Get(string route) => Api.Json(Api.Send(HttpMethod.Get, "revenue/discounts/" + route));

        private static JToken Post(string route, object body) =>
            Api.Json(Api.Send(HttpMethod.Post, "revenue/discounts/" + route, JToken.FromObject(body).ToString()));

        [Fact]
        public void ListsThePlatformsAndTheCompaniesWithLiveWebsites()
        {
            Db.Sql("CYSATIX", "DELETE FROM [cysatix].[dbo].[Plataforma] WHERE [idPlataforma] = 91402");
            Db.Sql("CYSATIX", "INSERT INTO [cysatix].[dbo].[Plataforma] ([idPlataforma], [plataforma]) VALUES (91402, 'Plataforma 914')");
            Db.Sql("WEB", "DELETE FROM [webaudit].[dbo].[website] WHERE [idWebsite] IN (91411, 91412)");
            Db.Sql("WEB", "DELETE FROM [webaudit].[dbo].[company] WHERE [idCompany] IN (91411, 91412)");
            // Statuses 2 and 4 are recreated so both seeded websites point at known statuses. Only
            // the company whose website has status 4 is expected back.
            Db.Sql("WEB", "DELETE FROM [webaudit].[dbo].[website_status] WHERE [idWebsiteStatus] IN (2, 4)");
            Db.Sql("WEB", "INSERT INTO [webaudit].[dbo].[website_status] ([idWebsiteStatus]) VALUES (2), (4)");
            Db.Sql("WEB", "INSERT INTO [webaudit].[dbo].[company] ([idCompany], [idInstitute], [company]) VALUES (91411, 1, 'Desconto A 914'), (91412, 1, 'Desconto B 914')");
            Db.Sql("WEB", "INSERT INTO [webaudit].[dbo].[website] ([idWebsite], [idCompany], [idWebsiteStatus]) VALUES (91411, 91411, 4), (91412, 91412, 2)");

            Assert.Contains(Get("getplatforms"), p => (int)p["idPlataforma"] == 91402 && (string)p["plataforma"] == "Plataforma 914");
            // Keeping only names ending in " 914" leaves other companies in the shared database
            // out of the comparison.
            var companies = Get("getcompanies").Where(c => ((string)c["company"]).EndsWith(" 914")).Select(c => (int)c["idCompany"]);
            Assert.Equal(new[] { 91411 }, companies);
        }

        [Fact]
        public void CreatesEditsAndListsTheDiscountsOfACompany()
        {
            // Clearing platform 91402 first leaves exactly the one discount created here, which
            // the Single calls below need.
            Db.Sql("REVENUE", "DELETE FROM [revenue].[dbo].[company_bonus] WHERE [idPlataform] = 91402");

            var created = Post("create", new { IdPlataform = 91402, IdCompany = 91411, StartPeriod = "2091-01-01", EndPeriod = "2091-02-10", Value = 12.5, Obs = "914" });
            Assert.Equal(new[] { "200", "Desconto cadastrado com sucesso" }, new[] { (string)created["statusCode"], (string)created["result"] });

            var bonus = Get("getlistdiscounts/91411/91402").Single();
            // An end period of 10 February 2091 is listed back as 28 February, the last day of
            // that month.
            Assert.Equal(new DateTime(2091, 2, 28), (DateTime)bonus["endPeriod"]);
            Assert.Equal(12.5f, (float)bonus["value"]);

            var edited = Post("edit", new { IdCompanyBonus = (int)bonus["idCompanyBonus"], IdPlataform = 91402, IdCompany = 91411, StartPeriod = "2091-01-01", Prefixed = 150, Exchange = true, Obs = "914" });
            Assert.Equal("Desconto alterado com sucesso", (string)edited["result"]);
            bonus = Get("getlistdiscounts/91411/91402").Single();
            // The edit sends no EndPeriod or Value. The listing then shows a null end period, a
            // value of 0 and a prefixed value of 150.
            Assert.Equal(JTokenType.Null, bonus["endPeriod"].Type);
            Assert.Equal(new[] { 0f, 150f }, new[] { (float)bonus["value"], (float)bonus["prefixed"] });
            Assert.True((bool)bonus["exchange"]);
            // The same company under platform 91401 has no discounts, so the list filters by
            // platform as well as by company.
            Assert.Empty(Get("getlistdiscounts/91411/91401"));
        }

        [Fact]
        public void ADiscountThatCannotBeStoredIsRefused()
        {
            // 1e39 is beyond the float range, about 3.4e38, in which value is read back elsewhere.
            // The refusal comes as a 400 code inside the answer body.
            var refused = Post("create", new { IdPlataform = 91402, IdCompany = 91411, StartPeriod = "2091-01-01", Value = 1e39 });

            Assert.Equal("400", (string)refused["statusCode"]);
            Assert.Equal("Erro ao cadastrar o desconto", (string)refused["result"]);
        }
    }
}
