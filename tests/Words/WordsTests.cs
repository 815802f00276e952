using Dapper;
using Newtonsoft.Json.Linq;
using OfficeOpenXml;
using Repository;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Xunit;

namespace Tests.Words
{
    public class WordsTests
    {
        const string Week = "91870000-0000-0000-0000-000000000001";
        const string Filter = "{\"idWeeklyOrder\":[\"" + Week + "\"],\"word\":[\"copa\"]";

        static JToken Get(string url) => Api.Json(Api.Send(HttpMethod.Get, url));

        static JToken Post(string url, string json) => Api.Json(Api.Send(HttpMethod.Post, url, json));

        static List<T> Rows<T>(string sql, object param = null)
        {
            using (var connection = BaseRepository.ConnectionSQL("WORDS"))
                return connection.Query<T>(sql, param).ToList();
        }

        /// <summary>Deletes the company's orders and every row hanging from them.</summary>
        static void Clean(int company)
        {
            foreach (var table in new[] { "Word", "StopWord", "WeeklyOrder" })
                Db.Sql("WORDS", $"DELETE FROM [words].[dbo].[{table}] WHERE IdOrder IN (SELECT IdOrder FROM [words].[dbo].[Order] WHERE IdCompany = @company)", new { company });
            Db.Sql("WORDS", "DELETE FROM [words].[dbo].[Permission] WHERE IdCompany = @company; DELETE FROM [words].[dbo].[Purchase] WHERE IdCompany = @company; DELETE FROM [words].[dbo].[Order] WHERE IdCompany = @company", new { company });
        }

        /// <summary>The portal user (MySQL) that FetchOrder reads the buyer from.</summary>
        static void SeedUser(int id, int company, string name)
        {
            Db.MySql("DELETE FROM users WHERE Id = @id; DELETE FROM users_filiados WHERE codUser = @id; DELETE FROM perfil WHERE Id = @company", new { id, company });
            Db.MySql("INSERT INTO perfil (Id, ds_perfil) VALUES (@company, 'Filiado'); INSERT INTO users (Id, login, nome, tipo_perfil) VALUES (@id, @login, @name, @company); INSERT INTO users_filiados (codFiliado, codUser) VALUES (@company, @id)",
                new { id, company, name, login = $"{name.Split(' ')[0].ToLower()}@{id}.test" });
        }

        [Fact]
        public void APurchasePermissionIsRequestedThenGrantedOrRefused()
        {
            Db.Sql("WORDS", "DELETE FROM [words].[dbo].[Buyer] WHERE IdCompany = 91810");
            string user = "{\"idCompany\":91810,\"idUsername\":91811,\"username\":\"Ana 91811\",\"email\":\"ana@91811.test\",\"company\":\"Editora 91810\",\"profile\":\"Filiado\"}";

            Assert.True((bool)Post("Words/SendRequest", user));
            var request = Mail.Find("Usuário: 91811 - Ana 91811");
            Assert.Equal("[QUAVOMEX - Dashboard de Palavras] - Pedido de Solicitação de Compra!", request.Subject);
            Assert.Equal(new[] { "sales.desk@mail.example", "approvals.desk@mail.example" }, request.To.Mailboxes.Concat(request.Cc.Mailboxes).Select(m => m.Address));
            Assert.False((bool)Get("Words/HasAuthorization/91810/91811"));
            Assert.Equal("SOLICITADA", (string)Get("Words/FetchBuyers/0").Single(b => (int)b["idUser"] == 91811)["permissionDescription"]);

            // A second request mails the desks again and keeps the one buyer row.
            Assert.True((bool)Post("Words/SendRequest", user));
            Assert.Contains("Usuário: 91811 - Ana 91811", Mail.Find("O usuário novamente está pedindo").HtmlBody);
            Assert.Single(Get("Words/FetchBuyers/91810"));

            Post("Words/EditBuyer", "{\"idCompany\":91810,\"idUser\":91811,\"username\":\"Ana 91811\",\"email\":\"ana@91811.test\",\"permission\":true}");
            Assert.True((bool)Get("Words/HasAuthorization/91810/91811"));
            Assert.Equal("PERMITIDA", (string)Get("Words/FetchBuyers/91810").Single()["permissionDescription"]);
            Assert.DoesNotContain(Get("Words/FetchBuyers/0"), b => (int)b["idUser"] == 91811);
            Assert.Equal("ana@91811.test", Mail.Find("Olá Ana 91811, o QUAVOMEX acaba de lhe conceder o acesso").To.Mailboxes.Single().Address);

            Post("Words/EditBuyer", "{\"idCompany\":91810,\"idUser\":91811,\"username\":\"Ana 91811\",\"email\":\"ana@91811.test\",\"permission\":false}");
            Assert.False((bool)Get("Words/HasAuthorization/91810/91811"));
            Assert.Equal("RECUSADA", (string)Get("Words/FetchBuyers/-1").Single(b => (int)b["idUser"] == 91811)["permissionDescription"]);
            Assert.NotNull(Mail.Find("Olá Ana 91811, o QUAVOMEX rejeitou o seu acesso"));
        }

        [Fact]
        public void AnOrderIsPlacedPricedAndConfirmedByTheMailedLink()
        {
            Clean(91820);
            Db.Sql("REVENUE", "DELETE FROM [revenue].[dbo].[ubc]; INSERT INTO [revenue].[dbo].[ubc] ([idUbc], [startPeriod], [endPeriod], [value]) VALUES (91820, '2000-01-01', NULL, 1.25)");
            Db.Sql("REVENUE", "DELETE FROM [revenue].[dbo].[company_range_metric] WHERE idPlataform = 11; INSERT INTO [revenue].[dbo].[company_range_metric] (idCompanyRangeMetric, idPlataform, startPeriod, endPeriod, [range], metric, value) VALUES (91820, 11, '2000-01-01', NULL, 1, 1, 2.5)");
            SeedUser(91821, 91820, "Bruno 91821");

            Assert.Equal(1.25f, (float)Get("Words/GetUbc/"));
            Assert.Equal(3.125f, (float)Get("Words/GetPrice/"));
            var weeks = Get("Words/WeekList/");
            var thisWeek = weeks[0];
            Assert.Equal(DayOfWeek.Sunday, ((DateTime)thisWeek["start"]).DayOfWeek);
            Assert.InRange(DateTime.Now, (DateTime)thisWeek["start"], ((DateTime)thisWeek["end"]).AddDays(1));
            Assert.Equal(((DateTime)thisWeek["start"]).AddDays(-7), (DateTime)weeks[1]["start"]);

            string order = "{\"idCompany\":91820,\"company\":\"Editora 91820\",\"idBuyer\":91821,\"buyer\":\"Bruno 91821\",\"email\":\"bruno@91821.test\",\"title\":\"Pedido 91820\",\"isWeekly\":true,"
                + "\"usersList\":[91821,91822],\"wordsList\":[\" Eleição \",\"COPA\"],\"wordsRejectedList\":[\"Futebol \"],\"amount\":15,\"amountWeek\":7.5,"
                + "\"weeksList\":[" + thisWeek.ToString() + ",{\"start\":\"2024-03-03T00:00:00\",\"end\":\"2024-03-09T00:00:00\",\"week\":10}]}";
            Assert.True((bool)Post("Words/NewOrder", order));

            string id = Rows<string>("SELECT IdOrder FROM [words].[dbo].[Order] WHERE IdCompany = 91820").Single().ToLower();
            Assert.Equal(new[] { "copa", "eleicao" }, Rows<string>("SELECT Word FROM [words].[dbo].[Word] WHERE IdOrder = @id ORDER BY Word", new { id }));
            Assert.Equal(new[] { "futebol" }, Rows<string>("SELECT StopWord FROM [words].[dbo].[StopWord] WHERE IdOrder = @id", new { id }));
            Assert.Equal(new[] { 91821, 91822 }, Rows<int>("SELECT IdUser FROM [words].[dbo].[Permission] WHERE IdOrder = @id ORDER BY IdUser", new { id }));
            Assert.Equal(new[] { "eleicao,copa", "eleicao,copa" }, Rows<string>("SELECT Words FROM [words].[dbo].[WeeklyOrder] WHERE IdOrder = @id", new { id }));
            // The purchase records the week's amount the client sent.
            Assert.Equal(new[] { 7.5m, 7.5m }, Rows<decimal>("SELECT Amount FROM [words].[dbo].[Purchase] WHERE IdOrder = @id AND IdPurchaseType = 1 AND QttWords = 2", new { id }));

            var mail = Mail.Find($"confirmacao/{id}*0");
            Assert.Equal("bruno@91821.test", mail.To.Mailboxes.Single().Address);
            Assert.Contains($"https://portal.example/#/words/confirmacao/{id}*0", mail.HtmlBody);
            Assert.Contains("Custo total: R$15,00", mail.HtmlBody);
            Assert.Equal("Aguardando confirmação de compra", (string)Get("Words/OrderList/91821").Single()["status"]);

            Assert.Equal("Link inválido ou já confirmado!", (string)Post("Words/ConfirmationOrder/91899", $"\"{id}*0\""));
            Assert.Equal("Link inválido ou já confirmado!", (string)Post("Words/ConfirmationOrder/91821", $"\"{id}*1\""));
            Assert.Equal("Confirmação de compra efetuada com sucesso!", (string)Post("Words/ConfirmationOrder/91821", $"\"{id}*0\""));
            Assert.Equal("Link inválido ou já confirmado!", (string)Post("Words/ConfirmationOrder/91821", $"\"{id}*0\""));

            // The server prices the order: 3.125 rounded to 3.12, times 2 words, times 2 weeks.
            var confirmed = Mail.Find("Sua compra foi confirmada com sucesso!");
            Assert.Contains("Título: Pedido 91820", confirmed.HtmlBody);
            Assert.Equal("[QUAVOMEX - Dashboard de Palavras] - Compra Confirmada!", confirmed.Subject);
            Assert.Contains("Valor da Compra: R$12,48", confirmed.HtmlBody);
            Assert.Equal(new[] { "sales.desk@mail.example", "billing.desk@mail.example" }, confirmed.Cc.Mailboxes.Select(m => m.Address));
            var fetched = Post("Words/FetchOrder/91821", $"\"{id}\"");
            Assert.Equal(12.48, (double)fetched["amount"], 6);
            Assert.Equal(6.24, (double)fetched["amountWeek"], 6);
            Assert.Equal("Bruno 91821", (string)fetched["buyer"]);
            Assert.Equal(new[] { "eleicao", "copa" }, fetched["wordsList"].Select(w => (string)w));

            var weekList = Get("Words/WeekList/" + id);
            Assert.NotNull((string)weekList[0]["idWeeklyOrder"]);
            Assert.Null((string)weekList[1]["idWeeklyOrder"]);
            Assert.Equal("Em Processamento", (string)Get("Words/OrderList/91821").Single()["status"]);
        }

        [Fact]
        public void AnOrderThatCannotBeMailedIsRolledBack()
        {
            Clean(91830);

            Assert.False((bool)Post("Words/NewOrder", "{\"idCompany\":91830,\"idBuyer\":91831,\"title\":\"Sem email 91830\",\"usersList\":[91831],\"wordsList\":[\"copa\"],\"wordsRejectedList\":[],"
                + "\"weeksList\":[{\"start\":\"2024-03-03T00:00:00\",\"end\":\"2024-03-09T00:00:00\",\"week\":10}]}"));

            Assert.Empty(Rows<string>("SELECT IdOrder FROM [words].[dbo].[Order] WHERE IdCompany = 91830"));
            Assert.Empty(Rows<string>("SELECT IdOrder FROM [words].[dbo].[Purchase] WHERE IdCompany = 91830"));
            Assert.Empty(Rows<string>("SELECT IdOrder FROM [words].[dbo].[Permission] WHERE IdCompany = 91830"));
        }

        /// <summary>Three confirmed orders of buyer 91841: 1 and 2 hold the word "copa" of March 2024 and a week that ran.</summary>
        static void SeedOrders()
        {
            Clean(91840);
            SeedUser(91841, 91840, "Caio 91841");
            for (int i = 1; i <= 3; i++)
                Db.Sql("WORDS", "INSERT INTO [words].[dbo].[Order] (IdOrder, IdCompany, Company, IdBuyer, Buyer, Description, OrderDateTime, Confirmation) VALUES (@o, 91840, 'Editora 91840', 91841, 'Caio 91841', @d, '2024-03-01', 1);"
                    + "INSERT INTO [words].[dbo].[Word] VALUES (@o, 'copa', '2024-03-01 10:00:00');"
                    + "INSERT INTO [words].[dbo].[WeeklyOrder] (IdOrder, IdWeeklyOrder, IdWeek, StartPeriod, EndPeriod, Words, Executed, RunStartDateTime, RunEndDateTime) VALUES (@o, @w, 10, '2024-03-03', '2024-03-09', 'copa', 1, '2024-03-10 11:00:00', '2024-03-10 12:00:00');"
                    + "INSERT INTO [words].[dbo].[Purchase] (IdPurchaseType, DateTimePurchase, IdBuyer, IdCompany, IdOrder, IdWeeklyOrder, QttWords, Words, Amount) VALUES (1, '2024-03-01', 91841, 91840, @o, @w, 1, 'copa', 3)",
                    new { o = $"91840000-0000-0000-0000-00000000000{i}", w = $"91840000-0000-0000-0000-00000000001{i}", d = $"Pedido 9184{i}" });
        }

        [Fact]
        public void UpdatesChangeTheWordsAndPermissions()
        {
            SeedOrders();
            const string o = "91840000-0000-0000-0000-000000000001";

            // The words of an update are cleaned as those of a new order: no accents, lower case, no spaces around.
            Assert.True((bool)Post("Words/UpdateOrder", $"{{\"idOrder\":\"{o}\",\"title\":\"Novo 91841\",\"wordsList\":[\" Copa \",\"Gol \"],\"wordsRejectedList\":[\" Vaia\"]}}"));
            Assert.Equal(new[] { "copa", "gol" }, Rows<string>("SELECT Word FROM [words].[dbo].[Word] WHERE IdOrder = @o AND LastUpdate > '2024-03-01 10:00:00' ORDER BY Word", new { o }));
            var fetched = Post("Words/FetchOrder/91841", $"\"{o}\"");
            Assert.Equal(new[] { "copa", "gol" }, fetched["wordsList"].Select(w => (string)w));
            Assert.Equal(new[] { "vaia" }, fetched["wordsRejectedList"].Select(w => (string)w));
            Assert.Equal("Novo 91841", (string)fetched["title"]);
            Assert.Equal(1, Rows<int>("SELECT QttUpdate FROM [words].[dbo].[Order] WHERE IdOrder = @o", new { o }).Single());

            Assert.True((bool)Post("Words/UpdatePermissions", $"{{\"idOrder\":\"{o}\",\"idCompany\":91840,\"usersList\":[91842,91843]}}"));
            Assert.Equal(new[] { 91842, 91843 }, Rows<int>("SELECT IdUser FROM [words].[dbo].[Permission] WHERE IdOrder = @o ORDER BY IdUser", new { o }));
        }

        [Fact]
        public void CancellingTheProcessUndoesTheLastCompleteUpdate()
        {
            SeedOrders();
            const string o = "91840000-0000-0000-0000-000000000002", w = "91840000-0000-0000-0000-000000000012";

            Assert.True((bool)Post("Words/UpdateCompletelyOrder", $"{{\"idOrder\":\"{o}\",\"idCompany\":91840,\"company\":\"Editora 91840\",\"idBuyer\":91841,\"buyer\":\"Caio 91841\",\"title\":\"Pedido 91842\",\"isWeekly\":true,\"amountWeek\":4.5,"
                + $"\"usersList\":[91842],\"wordsList\":[\"copa\",\"taça\"],\"wordsRejectedList\":[\"vaia\"],\"weeklyOrderList\":[{{\"idWeeklyOrder\":\"{w}\",\"idWeek\":10,\"startPeriod\":\"2024-03-03\",\"endPeriod\":\"2024-03-09\"}},"
                + "{\"idWeek\":11,\"startPeriod\":\"2024-03-10\",\"endPeriod\":\"2024-03-16\"}]}"));
            var weekly = Post("Words/FetchOrder/91841", $"\"{o}\"")["weeklyOrderList"].OrderBy(x => (int)x["idWeek"]).ToList();
            Assert.Equal(new[] { "copa,taca", "copa,taca" }, weekly.Select(x => (string)x["words"]));
            Assert.Equal(new[] { 91842 }, Rows<int>("SELECT IdUser FROM [words].[dbo].[Permission] WHERE IdOrder = @o", new { o }));
            Assert.Equal(new[] { 1, 1, 2 }, Rows<int>("SELECT IdPurchaseType FROM [words].[dbo].[Purchase] WHERE IdOrder = @o ORDER BY IdPurchaseType", new { o }));
            Assert.Equal("Alteração", (string)Get("Words/OrderList/91841").Single(x => (string)x["idOrder"] == o)["status"]);

            Assert.True((bool)Post("Words/CancelProcessOrder", $"\"{o}\""));
            var order = Post("Words/FetchOrder/91841", $"\"{o}\"");
            Assert.Equal(new[] { "copa" }, order["wordsList"].Select(x => (string)x));
            Assert.Empty(order["wordsRejectedList"]);
            Assert.Equal(new[] { 10 }, order["weeklyOrderList"].Select(x => (int)x["idWeek"]));
            Assert.Equal(0, Rows<int>("SELECT QttUpdate FROM [words].[dbo].[Order] WHERE IdOrder = @o", new { o }).Single());
            // Only today's purchases are cancelled; the one of March 2024 stands.
            Assert.Equal(new[] { 1, 3, 3 }, Rows<int>("SELECT IdPurchaseType FROM [words].[dbo].[Purchase] WHERE IdOrder = @o ORDER BY IdPurchaseType", new { o }));
            Assert.Equal("Último processamento às 10/03/2024 12:00:00", (string)Get("Words/OrderList/91841").Single(x => (string)x["idOrder"] == o)["status"]);

            // An order never updated has nothing to undo; cancelling the order closes it.
            const string o3 = "91840000-0000-0000-0000-000000000003";
            Assert.False((bool)Post("Words/CancelProcessOrder", $"\"{o3}\""));
            Assert.Equal(new[] { "copa" }, Post("Words/FetchOrder/91841", $"\"{o3}\"")["wordsList"].Select(x => (string)x));
            Assert.True((bool)Post("Words/CancelOrder", $"\"{o3}\""));
            Assert.Equal("Encerrada", (string)Get("Words/OrderList/91841").Single(x => (string)x["idOrder"] == o3)["status"]);
        }

        [Fact]
        public void TheOldListsReadTheRequesterColumns()
        {
            SeedOrders();
            Db.Sql("WORDS", "UPDATE [words].[dbo].[Order] SET IdRequester = 91849, IsNew = IIF(IdOrder LIKE '%3', 1, 0) WHERE IdCompany = 91840; INSERT INTO [words].[dbo].[Permission] VALUES ('91840000-0000-0000-0000-000000000001', 91840, 91849), ('91840000-0000-0000-0000-000000000003', 91840, 91849)");

            Assert.Equal(new[] { "Pedido 91841", "Pedido 91842", "Pedido 91843" }, Get("Words/OrderListAntigo/91849").Select(x => (string)x["description"]).OrderBy(x => x));
            Assert.Equal(new[] { "Pedido 91841" }, Get("Words/OrderDashboardList/91849").Select(x => (string)x["description"]));
            Assert.Equal(new[] { "91840000-0000-0000-0000-000000000011" }, Get("Words/WeeklyOrderListAntigo/91840000-0000-0000-0000-000000000001").Select(x => (string)x["idWeeklyOrder"]));
            Assert.Equal(new[] { "copa" }, Get("Words/WeeklyOrderList/91840000-0000-0000-0000-000000000001").Select(x => (string)x["words"]));
        }

        [Fact]
        public void PurchaseReportsCountTheMonthsConfirmedPurchases()
        {
            Clean(91860);
            Db.Sql("WORDS", "DELETE FROM [words].[dbo].[TypePurchase] WHERE IdPurchaseType IN (1, 2, 3); INSERT INTO [words].[dbo].[TypePurchase] VALUES (1, 'Nova'), (2, 'Alteração'), (3, 'Cancelada')");
            Db.Sql("WORDS", "INSERT INTO [words].[dbo].[Order] (IdOrder, IdCompany, IdBuyer, OrderDateTime, Confirmation) VALUES ('91860000-0000-0000-0000-000000000001', 91860, 91861, '2024-05-01', 1), ('91860000-0000-0000-0000-000000000002', 91860, 91861, '2024-05-01', 0)");
            Db.Sql("WORDS", "INSERT INTO [words].[dbo].[WeeklyOrder] (IdOrder, IdWeeklyOrder, IdWeek, StartPeriod, EndPeriod) VALUES ('91860000-0000-0000-0000-000000000001', '91860000-0000-0000-0000-000000000011', 19, '2024-05-05', '2024-05-11'), ('91860000-0000-0000-0000-000000000002', '91860000-0000-0000-0000-000000000012', 19, '2024-05-05', '2024-05-11')");
            Db.Sql("WORDS", "INSERT INTO [words].[dbo].[Purchase] (IdPurchaseType, DateTimePurchase, IdBuyer, IdCompany, Company, IdOrder, IdWeeklyOrder, Description, QttWords, Amount, Billed) VALUES "
                + "(1, '2024-05-10', 91861, 91860, 'Editora 91860', '91860000-0000-0000-0000-000000000001', '91860000-0000-0000-0000-000000000011', 'billed', 2, 6, 1), "
                + "(2, '2024-05-20', 91861, 91860, 'Editora 91860', '91860000-0000-0000-0000-000000000001', '91860000-0000-0000-0000-000000000011', 'not billed', 3, 9, 0), "
                + "(3, '2024-05-21', 91861, 91860, 'Editora 91860', '91860000-0000-0000-0000-000000000001', '91860000-0000-0000-0000-000000000011', 'cancelled', 2, 6, 1), "
                + "(1, '2024-05-11', 91861, 91860, 'Editora 91860', '91860000-0000-0000-0000-000000000002', '91860000-0000-0000-0000-000000000012', 'not confirmed', 2, 6, 1), "
                + "(1, '2024-06-01', 91861, 91860, 'Editora 91860', '91860000-0000-0000-0000-000000000001', '91860000-0000-0000-0000-000000000011', 'june', 2, 6, 1)");

            var period = Get("Words/GetPeriod");
            Assert.Equal(new[] { 1, 2018, DateTime.Today.Month, DateTime.Today.Year }, new[] { "primeiroMes", "primeiroAno", "ultimoMes", "ultimoAno" }.Select(k => (int)period[k]));
            var byBuyer = Post("Words/PurchaseByBuyer/", "{\"idBuyer\":91861,\"period\":\"2024-05-01\"}");
            Assert.Equal(new[] { "billed", "not billed" }, byBuyer.Select(x => (string)x["description"]).OrderBy(x => x));
            Assert.All(byBuyer, x => Assert.Equal(3m, (decimal)x["wordAmount"]));
            Assert.Equal("Nova", (string)byBuyer.Single(x => (string)x["description"] == "billed")["purchaseType"]);
            Assert.Equal(new[] { "billed" }, Post("Words/PurchaseByCompany/", "{\"idCompany\":91860,\"period\":\"2024-05-01\"}").Select(x => (string)x["description"]));

            var consolidated = Post("Words/PurchaseConsolidateByCompany/", "{\"idCompany\":47,\"period\":\"2024-05-01\"}").Single(x => (int)x["idCompany"] == 91860);
            Assert.Equal(new[] { 1m, 2m, 3m, 6m }, new[] { "qttWeeks", "qttWords", "wordAmount", "amount" }.Select(k => (decimal)consolidated[k]));
            Assert.Equal(JTokenType.Null, Post("Words/PurchaseConsolidateByCompany/", "{\"idCompany\":91860,\"period\":\"2024-05-01\"}").Type);
            Assert.Equal(JTokenType.Null, Post("Words/PurchaseByBuyer/", "{\"period\":\"2024-05-01\"}").Type);
        }

        /// <summary>The metrics of week 91870...01 for the words "copa" and "eleicao", with their devices, websites and places.</summary>
        static void SeedMetrics()
        {
            foreach (var t in new[] { "MetricsTotal", "MetricsMap", "MetricsWordCloud", "MetricsWebsite", "MetricsDayPart", "MetricsDaily", "MetricsUrl" })
                Db.Sql("WORDS", $"DELETE FROM [words].[dbo].[{t}] WHERE IdWeeklyOrder = @Week", new { Week });
            Db.Sql("WORDS", "DELETE FROM [words].[dbo].[TypeDevice] WHERE IdDeviceType IN (1, 2, 3); INSERT INTO [words].[dbo].[TypeDevice] VALUES (1, 'Web'), (2, 'Desktop'), (3, 'Smartphone')");
            Db.Sql("WORDS", "DELETE FROM [words].[dbo].[TypeDayPart] WHERE IdDayPartType IN (1, 2); INSERT INTO [words].[dbo].[TypeDayPart] VALUES (1, 'Semana'), (2, 'Final de Semana')");
            Db.Sql("WORDS", "INSERT INTO [words].[dbo].[MetricsTotal] VALUES (@Week, 2, 100, 10, 20), (@Week, 2, 50, 5, 10), (@Week, 3, 7, 1, 2);"
                + "INSERT INTO [words].[dbo].[MetricsMap] VALUES (@Week, 'copa', 2, 'Z8', 'Z8A', 'Z8A-1', 'Z8D1', 30, 3, 4), (@Week, 'copa', 3, 'Z8', 'Z8A', 'Z8A-2', 'Z8D1', 5, 1, 1), (@Week, 'eleicao', 2, 'Z8', 'Z8B', 'Z8B-1', 'Z8D2', 8, 2, 2);"
                + "INSERT INTO [words].[dbo].[MetricsWordCloud] VALUES (@Week, 'copa', 'selecao', 40), (@Week, 'copa', 'copa', 99), (@Week, 'copa', 'tite', 12), (@Week, 'copa', '20240305', 50), (@Week, 'copa', 'zzstop918', 70);"
                + "INSERT INTO [words].[dbo].[MetricsWebsite] VALUES (@Week, 'copa', 91871, 10, 2, 3), (@Week, 'eleicao', 91871, 5, 1, 1), (@Week, 'copa', 91872, 9, 9, 9);"
                + "INSERT INTO [words].[dbo].[MetricsDayPart] VALUES (@Week, 'copa', 9, 1, 2, 10, 5, 6), (@Week, 'copa', 9, 1, 3, 4, 2, 2), (@Week, 'copa', 20, 2, 2, 6, 3, 3), (@Week, 'copa', 21, 1, 2, 30, 15, 18);"
                + "INSERT INTO [words].[dbo].[MetricsDaily] VALUES (@Week, 'copa', '2024-03-04', 10, 2, 3), (@Week, 'eleicao', '2024-03-04', 5, 1, 1), (@Week, 'copa', '2024-03-05', 7, 1, 2);"
                + "INSERT INTO [words].[dbo].[MetricsUrl] VALUES (@Week, 'copa', 'Jogo', 'http://a.test/1', 10, 2, 3), (@Week, 'copa', 'Jogo', 'http://a.test/1', 5, 1, 1), (@Week, 'copa', 'Outro', 'http://a.test/2', 30, 3, 3)", new { Week });
            Db.Sql("CYSATIX", "DELETE FROM cysatix.dbo.StopWord WHERE Word = 'zzstop918'; INSERT INTO cysatix.dbo.StopWord (Word) VALUES ('zzstop918')");
            Db.Sql("WEB", "DELETE FROM [webaudit].[dbo].[website] WHERE idWebsite IN (91871, 91872); INSERT INTO [webaudit].[dbo].[website] (idWebsite, idCompany, idWebsiteStatus, brand) VALUES (91871, 91870, 1, 'Portal 91871')");
            Db.Sql("WEB", "DELETE FROM [webaudit].[dbo].[geo_admin_area_level_2] WHERE countryShortName = 'Z8'; INSERT INTO [webaudit].[dbo].[geo_admin_area_level_2] VALUES "
                + "('Z8A-1', 'Z8', 'Z8A', 'ZA', 'Estado A 918', 'Cidade918 Um', 'Z8D1'), ('Z8A-2', 'Z8', 'Z8A', 'ZA', 'Estado A 918', 'Cidade918 Dois', 'Z8D1'), ('Z8B-1', 'Z8', 'Z8B', 'ZB', 'Estado B 918', 'Outra 918', 'Z8D2')");
        }

        [Fact]
        public void TheDashboardSumsTheWeeksMetrics()
        {
            SeedMetrics();

            Assert.Equal(new[] { "Desktop 150 15 30", "Smartphone 7 1 2" }, Post("Words/GrandTotal", Filter + "}").Select(x => $"{x["device"]} {x["pageViews"]} {x["uniqueBrowsers"]} {x["sessions"]}"));
            // The word list shows every word of the weeks, whatever word is chosen.
            Assert.Equal(new[] { "copa Desktop 30", "eleicao Desktop 8", "copa Smartphone 5" }, Post("Words/WordList", Filter + "}").Select(x => $"{x["word"]} {x["device"]} {x["pageViews"]}"));
            // The cloud leaves out the chosen words, the stop words and 8-digit numbers.
            Assert.Equal(new[] { "selecao 40", "tite 12" }, Post("Words/WordCloud", Filter + "}").Select(x => $"{x["text"]} {x["weight"]}"));
            Assert.Equal(new[] { "Portal 91871 10 2 3" }, Post("Words/WebsiteList", Filter + "}").Select(x => $"{x["website"]} {x["pageViews"]} {x["uniqueBrowsers"]} {x["sessions"]}"));
            Assert.Equal(new[] { "Outro 30", "Jogo 15" }, Post("Words/UrlList", Filter + "}").Select(x => $"{x["title"]} {x["pageViews"]}"));
            var daily = Post("Words/DailyList", Filter + "}");
            Assert.Equal(new[] { "03/04/2024", "03/05/2024" }, daily["daysList"].Select(x => (string)x));
            Assert.Equal(new[] { 10m, 7m }, daily["seriesList"][0]["data"].Select(x => (decimal)x));

            var world = Post("Words/HeatMap", Filter + ",\"wordsHeatMapFilter\":{\"isWorld\":true}}");
            Assert.Equal(new[] { 35L, 30L, 5L }, world.Take(3).Select(m => (long)m["pageViews"]["data"].Single(d => (string)d["key"] == "z8")["value"]));
            var state = Post("Words/HeatMap", Filter + ",\"wordsHeatMapFilter\":{\"geoKey\":\"Z8A\"}}");
            Assert.Equal(new[] { "z8a-1 30", "z8a-2 5" }, state[0]["pageViews"]["data"].Select(d => $"{d["key"]} {d["value"]}"));
            Assert.Equal(new[] { "z8d1 4" }, Post("Words/HeatMap", Filter + ",\"wordsHeatMapFilter\":{\"isDma\":true,\"geoKey\":\"Z8\"}}")[0]["uniqueBrowsers"]["data"].Select(d => $"{d["key"]} {d["value"]}"));

            // Twelve charts; tablets have no metrics at all, and their share stays empty instead of failing.
            var dayParts = Post("Words/DayParts", Filter + "}");
            Assert.Equal(12, dayParts.Count());
            Assert.Equal(new[] { 10m, 4m }, dayParts[0]["seriesList"].Take(2).Select(s => (decimal)s["data"][9]));
            Assert.Equal(25m, (decimal)dayParts[6]["seriesList"][0]["data"][9]);
            Assert.All(dayParts[6]["seriesList"][2]["data"], x => Assert.Equal(JTokenType.Null, x.Type));
            Assert.Equal(6m, (decimal)dayParts[3]["seriesList"][0]["data"][20]);
        }

        [Fact]
        public void TheLookUpsListDevicesAndPlaces()
        {
            SeedMetrics();
            Db.Sql("WEB", "DELETE FROM [webaudit].[dbo].[geo_country] WHERE countryShortName = 'Z8'; INSERT INTO [webaudit].[dbo].[geo_country] VALUES ('Z8', 'Pais 918')");
            Db.Sql("WEB", "DELETE FROM [webaudit].[dbo].[geo_admin_area_level_1] WHERE idAdminAreaLevel1 = 'Z8A'; INSERT INTO [webaudit].[dbo].[geo_admin_area_level_1] VALUES ('Z8A', 'Estado A 918')");

            var devices = Get("Words/DeviceList").Select(x => (int)x["idDeviceType"]).ToList();
            Assert.Contains(2, devices);
            Assert.DoesNotContain(1, devices);
            Assert.Equal("Pais 918", (string)Get("Words/CountryList").Single(x => (string)x["countryShortName"] == "Z8")["countryLongName"]);
            Assert.Equal("Estado A 918", (string)Get("Words/StateList").Single(x => (string)x["idAdminAreaLevel1"] == "Z8A")["adminAreaLevel1LongName"]);
            Assert.Equal(new[] { "Cidade918 Dois", "Cidade918 Um" }, Get("Words/CityList/?city=Cidade918").Select(x => (string)x["adminAreaLevel2LongName"]).OrderBy(x => x));
        }

        /// <summary>The rows of the workbook an export answers, each as its cells' values joined by spaces.</summary>
        static List<string> Sheet(string report, string body)
        {
            var bytes = Convert.FromBase64String((string)Post($"Words/{report}/Export", body));
            using (var package = new ExcelPackage(new MemoryStream(bytes)))
            {
                var sheet = package.Workbook.Worksheets[1];
                return Enumerable.Range(1, sheet.Dimension.End.Row).Select(r => string.Join(" ", Enumerable.Range(1, sheet.Dimension.End.Column)
                    .Select(c => sheet.Cells[r, c].Value).Where(v => v != null))).ToList();
            }
        }

        [Fact]
        public void EachExportHoldsItsReportsRows()
        {
            SeedMetrics();
            string body = Filter + "}", map = Filter + ",\"wordsHeatMapFilter\":{";

            Assert.Equal(new[] { "Total Geral de Palavras", "Device PageViews UniqueBrowsers Sessions", "Desktop 150 15 30", "Smartphone 7 1 2" }, Sheet("GrandTotal", body));
            Assert.Equal(new[] { "copa Desktop 30 3 4", "eleicao Desktop 8 2 2", "copa Smartphone 5 1 1" }, Sheet("WordList", body).Skip(2));
            Assert.Equal(new[] { "selecao 40", "tite 12" }, Sheet("WordCloud", body).Skip(2));
            Assert.Equal(new[] { "Website Page Impressions Unique Browsers Sessions", "Portal 91871 10 2 3" }, Sheet("WebsiteList", body).Skip(1));
            Assert.Equal(new[] { "Outro http://a.test/2 30 3 3", "Jogo http://a.test/1 15 3 4" }, Sheet("UrlList", body).Skip(2));
            var daily = Sheet("DailyList", body);
            Assert.Equal($"{new DateTime(2024, 3, 4).ToOADate()} 10 2 3", daily[2]);
            Assert.Equal(4, daily.Count);
            var dayParts = Sheet("DayParts", body);
            Assert.Equal(2 + 24 * 6, dayParts.Count);
            Assert.Equal(new[] { "9 10 4 0 0 0 PageViews Semana", "9 0 0 0 0 0 PageViews Final de Semana", "9 5 2 0 0 0 UniqueBrowsers Semana" }, dayParts.Skip(2 + 9 * 6).Take(3));

            Assert.Equal(new[] { "Z8 Desktop 30 3 4", "Z8 Smartphone 5 1 1" }, Sheet("HeatMap", map + "\"isWorld\":true}}").Skip(2));
            Assert.Equal(new[] { "Z8 ZA Estado A 918 Desktop 30 3 4", "Z8 ZA Estado A 918 Smartphone 5 1 1" }, Sheet("HeatMap", map + "\"isCountry\":true,\"geoKey\":\"Z8\"}}").Skip(2));
            Assert.Equal(new[] { "Z8 ZA Estado A 918 Cidade918 Um Desktop 30 3 4", "Z8 ZA Estado A 918 Cidade918 Dois Smartphone 5 1 1" }, Sheet("HeatMap", map + "\"geoKey\":\"Z8A\"}}").Skip(2));
            // The DMA keys are found among the areas of the chosen country.
            Assert.Equal(new[] { "Z8 Z8D1 Desktop 30 3 4", "Z8 Z8D1 Smartphone 5 1 1" }, Sheet("HeatMap", map + "\"isDma\":true,\"geoKey\":\"Z8\"}}").Skip(2));
        }
    }
}
