/*
 * Runs integration tests of the Words endpoints: purchase permissions, placing and confirming
 * orders, updates and cancellation, purchase reports, the metrics dashboard, look-ups and Excel
 * exports. Each test first clears and seeds its own company or week ids in the WORDS, MySQL,
 * REVENUE, WEB and CYSATIX databases through Db. It then drives the API through Get and Post and
 * checks the answers, the rows read back with Rows, and the mails found by Mail.Find. Clean,
 * SeedUser, SeedOrders and SeedMetrics hold the shared seeding, and Sheet turns an export's base64
 * workbook into text rows.
 */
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
        /// <summary>
        /// Week is the weekly order id that every SeedMetrics row uses. Filter is a JSON object
        /// left open, so each call closes it with "}" or first appends the heat map filter.
        /// </summary>
        const string Week = "91870000-0000-0000-0000-000000000001", Filter = "{\"idWeeklyOrder\":[\"" + Week + "\"],\"word\":[\"copa\"]";

        static JToken Get(string url) => Api.Json(Api.Send(HttpMethod.Get, url));

        /// <summary>
        /// Both Get and Post parse the answer with Api.Json.
        /// </summary>
        static JToken Post(string url, string json) => Api.Json(Api.Send(HttpMethod.Post, url, json));

        /// <summary>
        /// Joins item(x) of each element with ", ", so one Assert.Equal checks a whole list and its
        /// order.
        /// </summary>
        static string Join(IEnumerable<JToken> list, Func<JToken, object> item) => string.Join(", ", list.Select(item));

        /// <summary>
        /// Reads WORDS rows with Dapper on a fresh connection. ToList runs the query fully before
        /// the using block disposes the connection.
        /// </summary>
        static List<T> Rows<T>(string sql, object param = null)
        {
            using (var connection = BaseRepository.ConnectionSQL("WORDS"))
                return connection.Query<T>(sql, param).ToList();
        }

        /// <summary>
        /// Picks the order from the buyer's order list, comparing ids without regard to case, and
        /// answers its status text.
        /// </summary>
        static string Status(int buyer, string order) => (string)Get($"Words/OrderList/{buyer}").Single(x => string.Equals((string)x["idOrder"], order, StringComparison.OrdinalIgnoreCase))["status"];

        /// <summary>Deletes the company's orders and every row hanging from them.</summary>
        static void Clean(int company)
        {
            // Child tables go first, because they are found through the company's [Order] rows,
            // which the last statement deletes.
            foreach (var table in new[] { "Word", "StopWord", "WeeklyOrder" })
                Db.Sql("WORDS", $"DELETE FROM [{table}] WHERE IdOrder IN (SELECT IdOrder FROM [Order] WHERE IdCompany = @company)", new { company });
            // Permission and Purchase carry IdCompany themselves, so they are deleted directly.
            Db.Sql("WORDS", "DELETE FROM Permission WHERE IdCompany = @company; DELETE FROM Purchase WHERE IdCompany = @company; DELETE FROM [Order] WHERE IdCompany = @company", new { company });
        }

        /// <summary>The portal user (MySQL) that FetchOrder reads the buyer from.</summary>
        static void SeedUser(int id, int company, string name)
        {
            // Recreates the user, its users_filiados link and a perfil row whose id is the company
            // id; that id is also used as the user's tipo_perfil. The inserts without column lists
            // follow the tables' column order.
            Db.MySql("DELETE FROM users WHERE Id = @id; DELETE FROM users_filiados WHERE codUser = @id; DELETE FROM perfil WHERE Id = @company;"
                + "INSERT INTO perfil VALUES (@company, 'Filiado'); INSERT INTO users (Id, login, nome, tipo_perfil) VALUES (@id, 'buyer@918.test', @name, @company); INSERT INTO users_filiados VALUES (@company, @id)", new { id, company, name });
        }

        [Fact]
        public void APurchasePermissionIsRequestedThenGrantedOrRefused()
        {
            // Only this company's buyer rows are cleared, so the first request starts with no
            // buyer.
            Db.Sql("WORDS", "DELETE FROM Buyer WHERE IdCompany = 91810");
            // user is the request body. buyer is the EditBuyer body, left open for the permission
            // value that each call appends.
            string user = "{\"idCompany\":91810,\"idUsername\":91811,\"username\":\"Ana 91811\",\"email\":\"ana@91811.test\"}";
            string buyer = "{\"idCompany\":91810,\"idUser\":91811,\"username\":\"Ana 91811\",\"email\":\"ana@91811.test\",\"permission\":";

            Assert.True((bool)Post("Words/SendRequest", user));
            // The request mail carries exactly one Cc mailbox, the approvals desk.
            Assert.Equal("approvals.desk@mail.example", Mail.Find("Usuário: 91811 - Ana 91811").Cc.Mailboxes.Single().Address);
            // A request alone grants no authorization.
            Assert.False((bool)Get("Words/HasAuthorization/91810/91811"));
            // The buyer row answers SOLICITADA while the permission is only requested.
            Assert.Equal("SOLICITADA", (string)Get("Words/FetchBuyers/0").Single(b => (int)b["idUser"] == 91811)["permissionDescription"]);
            // A second request mails the desks again and keeps the one buyer row.
            Assert.True((bool)Post("Words/SendRequest", user));
            Assert.Contains("Usuário: 91811 - Ana 91811", Mail.Find("O usuário novamente está pedindo").HtmlBody);
            Assert.Single(Get("Words/FetchBuyers/91810"));

            // EditBuyer with permission true turns authorization on, makes the row read PERMITIDA
            // and mails the user.
            Post("Words/EditBuyer", buyer + "true}");
            Assert.True((bool)Get("Words/HasAuthorization/91810/91811"));
            Assert.Equal("PERMITIDA", (string)Get("Words/FetchBuyers/91810")[0]["permissionDescription"]);
            Assert.Equal("ana@91811.test", Mail.Find("Olá Ana 91811, o QUAVOMEX acaba de lhe conceder").To.Mailboxes.Single().Address);
            // Refusing afterwards turns authorization off again, makes the row read RECUSADA and
            // mails a rejection.
            Post("Words/EditBuyer", buyer + "false}");
            Assert.False((bool)Get("Words/HasAuthorization/91810/91811"));
            Assert.Equal("RECUSADA", (string)Get("Words/FetchBuyers/-1").Single(b => (int)b["idUser"] == 91811)["permissionDescription"]);
            Assert.NotNull(Mail.Find("Olá Ana 91811, o QUAVOMEX rejeitou"));
        }

        [Fact]
        public void AnOrderIsPlacedPricedAndConfirmedByTheMailedLink()
        {
            Clean(91820);
            SeedUser(91821, 91820, "Bruno 91821");
            // GetUbc and GetPrice take no argument, so the whole ubc table is emptied and the
            // platform 11 metric rows are replaced. This leaves one row each for them to read:
            // 1.25 and 2.5.
            Db.Sql("REVENUE", "DELETE FROM revenue.dbo.[ubc]; INSERT INTO revenue.dbo.[ubc] VALUES (91820, '2000-01-01', NULL, 1.25); DELETE FROM revenue.dbo.[company_range_metric] WHERE idPlataform = 11;"
                + "INSERT INTO revenue.dbo.[company_range_metric] (idCompanyRangeMetric, idPlataform, startPeriod, [range], metric, value) VALUES (91820, 11, '2000-01-01', 1, 1, 2.5)");
            Assert.Equal(1.25f, (float)Get("Words/GetUbc/"));
            // The price 3.125 equals 1.25 × 2.5.
            Assert.Equal(3.125f, (float)Get("Words/GetPrice/"));
            var thisWeek = Get("Words/WeekList/")[0];
            // Weeks start on Sunday, and the first listed week contains today. Adding one day to
            // its end counts that last day whole.
            Assert.Equal(DayOfWeek.Sunday, ((DateTime)thisWeek["start"]).DayOfWeek);
            Assert.InRange(DateTime.Now, (DateTime)thisWeek["start"], ((DateTime)thisWeek["end"]).AddDays(1));

            // The body holds untrimmed, accented and upper-case words, two users, a client total
            // of 15, and two weeks: the week just read, embedded as answered, and a past one.
            Assert.True((bool)Post("Words/NewOrder", "{\"idCompany\":91820,\"idBuyer\":91821,\"buyer\":\"Bruno 91821\",\"email\":\"bruno@91821.test\",\"title\":\"Pedido 91820\",\"isWeekly\":true,\"usersList\":[91821,91822],"
                + "\"wordsList\":[\" Eleição \",\"COPA\"],\"wordsRejectedList\":[\"Futebol \"],\"amount\":15,\"amountWeek\":7.5,\"weeksList\":[" + thisWeek + ",{\"start\":\"2024-03-03\",\"end\":\"2024-03-09\",\"week\":10}]}"));
            // The id is lower-cased to match the confirmation link that the mail holds.
            string id = Rows<string>("SELECT IdOrder FROM [Order] WHERE IdCompany = 91820").Single().ToLower();
            // Each week stores the cleaned words, trimmed, unaccented, lower-cased and joined by
            // commas; the rejected word is not in this column.
            Assert.Equal(new[] { "eleicao,copa", "eleicao,copa" }, Rows<string>("SELECT Words FROM WeeklyOrder WHERE IdOrder = @id", new { id }));
            // There is one Permission row per listed user.
            Assert.Equal(new[] { 91821, 91822 }, Rows<int>("SELECT IdUser FROM Permission WHERE IdOrder = @id ORDER BY IdUser", new { id }));
            // Each week's purchase records the amount the client sent.
            Assert.Equal(new[] { 7.5m, 7.5m }, Rows<decimal>("SELECT Amount FROM Purchase WHERE IdOrder = @id", new { id }));
            // Before confirmation, the mail shows the client's total of 15 with a decimal comma.
            Assert.Contains("Custo total: R$15,00", Mail.Find($"confirmacao/{id}*0").HtmlBody);
            Assert.Equal("Aguardando confirmação de compra", Status(91821, id));

            // The link works only for its buyer, only with suffix *0, and only once. Another
            // buyer, suffix *1 and a second use all get the same refusal.
            Assert.Equal("Link inválido ou já confirmado!", (string)Post("Words/ConfirmationOrder/91899", $"\"{id}*0\""));
            Assert.Equal("Link inválido ou já confirmado!", (string)Post("Words/ConfirmationOrder/91821", $"\"{id}*1\""));
            Assert.Equal("Confirmação de compra efetuada com sucesso!", (string)Post("Words/ConfirmationOrder/91821", $"\"{id}*0\""));
            Assert.Equal("Link inválido ou já confirmado!", (string)Post("Words/ConfirmationOrder/91821", $"\"{id}*0\""));

            // The server prices the order and mails the portal user's login: 3.125 rounded to 3.12, times 2 words, times 2 weeks.
            var confirmed = Mail.Find("Sua compra foi confirmada com sucesso!");
            Assert.Contains("Valor da Compra: R$12,48", confirmed.HtmlBody);
            // The confirmation goes to the portal login that SeedUser seeded, with the two desks
            // copied.
            Assert.Equal("buyer@918.test sales.desk@mail.example billing.desk@mail.example", string.Join(" ", confirmed.To.Mailboxes.Concat(confirmed.Cc.Mailboxes).Select(m => m.Address)));
            var order = Post("Words/FetchOrder/91821", $"\"{id}\"");
            // amountWeek 6.24 is 3.12 × 2 words, which is half of the 12.48 for two weeks.
            Assert.Equal("12.48 6.24 Bruno 91821 eleicao, copa", $"{order["amount"]} {order["amountWeek"]} {order["buyer"]} {Join(order["wordsList"], w => w)}");
            var weeks = Get("Words/WeekList/" + id);
            // The current week belongs to the order and carries its weekly id; the second listed
            // week carries none.
            Assert.NotNull((string)weeks[0]["idWeeklyOrder"]);
            Assert.Null((string)weeks[1]["idWeeklyOrder"]);
            // A confirmed order reads Em Processamento, where it read Aguardando confirmação de
            // compra before confirmation.
            Assert.Equal("Em Processamento", Status(91821, id));
        }

        [Fact]
        public void AnOrderThatCannotBeMailedIsRolledBack()
        {
            Clean(91830);

            // The order carries no buyer name or email, and NewOrder answers false.
            Assert.False((bool)Post("Words/NewOrder", "{\"idCompany\":91830,\"idBuyer\":91831,\"usersList\":[91831],\"wordsList\":[\"copa\"],\"wordsRejectedList\":[],\"weeksList\":[{\"start\":\"2024-03-03\",\"end\":\"2024-03-09\"}]}"));

            // The UNION checks both tables at once: neither keeps a row of the failed order.
            Assert.Empty(Rows<string>("SELECT IdOrder FROM [Order] WHERE IdCompany = 91830 UNION SELECT IdOrder FROM Purchase WHERE IdCompany = 91830"));
        }

        /// <summary>Confirmed orders 9184...1 to 3 of buyer 91841, each with the word "copa" of March 2024, a week that ran and its purchase.</summary>
        static void SeedOrders()
        {
            Clean(91840);
            SeedUser(91841, 91840, "Caio 91841");
            // Order i gets ids ending in i and 1i, one word, and one week 10 whose run falls on
            // the day after its period, plus one type 1 purchase. The ids stay well-formed only
            // for single-digit i.
            for (int i = 1; i <= 3; i++)
                Db.Sql("WORDS", "INSERT INTO [Order] (IdOrder, IdCompany, IdBuyer, Description, OrderDateTime, Confirmation) VALUES (@o, 91840, 91841, @d, '2024-03-01', 1); INSERT INTO Word VALUES (@o, 'copa', '2024-03-01 10:00');"
                    + "INSERT INTO WeeklyOrder (IdOrder, IdWeeklyOrder, IdWeek, StartPeriod, EndPeriod, Words, RunStartDateTime, RunEndDateTime) VALUES (@o, @w, 10, '2024-03-03', '2024-03-09', 'copa', '2024-03-10 11:00', '2024-03-10 12:00');"
                    + "INSERT INTO Purchase (IdPurchaseType, DateTimePurchase, IdBuyer, IdCompany, IdOrder, IdWeeklyOrder, QttWords, Amount) VALUES (1, '2024-03-01', 91841, 91840, @o, @w, 1, 3)",
                    new { o = $"91840000-0000-0000-0000-00000000000{i}", w = $"91840000-0000-0000-0000-00000000001{i}", d = $"Pedido 9184{i}" });
        }

        [Fact]
        public void UpdatesChangeTheWordsAndPermissions()
        {
            SeedOrders();
            const string o = "91840000-0000-0000-0000-000000000001";

            // The words of an update are cleaned as those of a new order: no accents, lower case, no spaces around.
            Assert.True((bool)Post("Words/UpdateOrder", $"{{\"idOrder\":\"{o}\",\"title\":\"Novo 91841\",\"wordsList\":[\" Copa \",\"Gol \"],\"wordsRejectedList\":[\" Vaia\"]}}"));
            var order = Post("Words/FetchOrder/91841", $"\"{o}\"");
            Assert.Equal("Novo 91841: copa, gol / vaia", $"{order["title"]}: {Join(order["wordsList"], w => w)} / {Join(order["wordsRejectedList"], w => w)}");
            // QttUpdate counts updates and reads 1 after this one.
            Assert.Equal(1, Rows<int>("SELECT QttUpdate FROM [Order] WHERE IdOrder = @o", new { o }).Single());

            // The order's permission rows become exactly the posted users.
            Assert.True((bool)Post("Words/UpdatePermissions", $"{{\"idOrder\":\"{o}\",\"idCompany\":91840,\"usersList\":[91842,91843]}}"));
            Assert.Equal(new[] { 91842, 91843 }, Rows<int>("SELECT IdUser FROM Permission WHERE IdOrder = @o ORDER BY IdUser", new { o }));
        }

        [Fact]
        public void CancellingTheProcessUndoesTheLastCompleteUpdate()
        {
            SeedOrders();
            const string o = "91840000-0000-0000-0000-000000000002", o3 = "91840000-0000-0000-0000-000000000003";
            // The ordered purchase types show which purchases an update adds and which a
            // cancellation changes.
            string purchases = "SELECT IdPurchaseType FROM Purchase WHERE IdOrder = @o ORDER BY IdPurchaseType";

            // Week 10 is kept through its idWeeklyOrder, and week 11 is new and comes with its
            // period.
            Assert.True((bool)Post("Words/UpdateCompletelyOrder", $"{{\"idOrder\":\"{o}\",\"idCompany\":91840,\"idBuyer\":91841,\"isWeekly\":true,\"usersList\":[91842],\"wordsList\":[\"copa\",\"taça\"],\"wordsRejectedList\":[\"vaia\"],\"weeklyOrderList\":["
                + "{\"idWeeklyOrder\":\"91840000-0000-0000-0000-000000000012\",\"idWeek\":10},{\"idWeek\":11,\"startPeriod\":\"2024-03-10\",\"endPeriod\":\"2024-03-16\"}]}"));
            // Both weeks now store the new cleaned words, with taça stored as taca.
            Assert.Equal("10 copa,taca, 11 copa,taca", Join(Post("Words/FetchOrder/91841", $"\"{o}\"")["weeklyOrderList"].OrderBy(x => (int)x["idWeek"]), x => $"{x["idWeek"]} {x["words"]}"));
            // These are the seeded type 1 purchase plus two new ones, of types 1 and 2.
            Assert.Equal(new[] { 1, 1, 2 }, Rows<int>(purchases, new { o }));
            // An updated order reads Alteração.
            Assert.Equal("Alteração", Status(91841, o));

            Assert.True((bool)Post("Words/CancelProcessOrder", $"\"{o}\""));
            var order = Post("Words/FetchOrder/91841", $"\"{o}\"");
            // Cancelling restores the seeded word, no rejected words and week 10 alone; the empty
            // rejected list leaves two spaces in the string.
            Assert.Equal("copa /  / 10", $"{Join(order["wordsList"], w => w)} / {Join(order["wordsRejectedList"], w => w)} / {Join(order["weeklyOrderList"], x => x["idWeek"])}");
            // QttUpdate goes back to 0.
            Assert.Equal(0, Rows<int>("SELECT QttUpdate FROM [Order] WHERE IdOrder = @o", new { o }).Single());
            // Only today's purchases are cancelled; the one of March 2024 stands.
            Assert.Equal(new[] { 1, 3, 3 }, Rows<int>(purchases, new { o }));
            // The status quotes the seeded week's RunEndDateTime, with the day first.
            Assert.Equal("Último processamento às 10/03/2024 12:00:00", Status(91841, o));

            // An order never updated has nothing to undo; cancelling the order closes it.
            Assert.False((bool)Post("Words/CancelProcessOrder", $"\"{o3}\""));
            Assert.Equal("copa", Join(Post("Words/FetchOrder/91841", $"\"{o3}\"")["wordsList"], w => w));
            Assert.True((bool)Post("Words/CancelOrder", $"\"{o3}\""));
            // A cancelled order reads Encerrada.
            Assert.Equal("Encerrada", Status(91841, o3));
        }

        [Fact]
        public void TheOldListsReadTheRequesterColumns()
        {
            SeedOrders();
            // All three orders get requester 91849, only the order ending in 3 is marked new, and
            // orders 1 and 3 give that requester a permission.
            Db.Sql("WORDS", "UPDATE [Order] SET IdRequester = 91849, IsNew = IIF(IdOrder LIKE '%3', 1, 0) WHERE IdCompany = 91840;"
                + "INSERT INTO Permission VALUES ('91840000-0000-0000-0000-000000000001', 91840, 91849), ('91840000-0000-0000-0000-000000000003', 91840, 91849)");

            // The old order list answers every order of the requester.
            Assert.Equal("Pedido 91841, Pedido 91842, Pedido 91843", Join(Get("Words/OrderListAntigo/91849").OrderBy(x => (string)x["description"]), x => x["description"]));
            // The dashboard keeps order 1, the only order that has both a permission for the
            // requester and IsNew 0.
            Assert.Equal("Pedido 91841", Join(Get("Words/OrderDashboardList/91849"), x => x["description"]));
            // The old weekly list answers the order's weekly id, and the new one answers its
            // words.
            Assert.Equal("91840000-0000-0000-0000-000000000011", Join(Get("Words/WeeklyOrderListAntigo/91840000-0000-0000-0000-000000000001"), x => x["idWeeklyOrder"]));
            Assert.Equal("copa", Join(Get("Words/WeeklyOrderList/91840000-0000-0000-0000-000000000001"), x => x["words"]));
        }

        [Fact]
        public void PurchaseReportsCountTheMonthsConfirmedPurchases()
        {
            Clean(91860);
            // Order 1 is confirmed and order 2 is not; both have week 19.
            Db.Sql("WORDS", "DELETE FROM TypePurchase WHERE IdPurchaseType IN (1, 2, 3); INSERT INTO TypePurchase VALUES (1, 'Nova'), (2, 'Alteração'), (3, 'Cancelada');"
                + "INSERT INTO [Order] (IdOrder, IdCompany, IdBuyer, OrderDateTime, Confirmation) VALUES ('91860000-0000-0000-0000-000000000001', 91860, 91861, '2024-05-01', 1), ('91860000-0000-0000-0000-000000000002', 91860, 91861, '2024-05-01', 0);"
                + "INSERT INTO WeeklyOrder (IdOrder, IdWeeklyOrder, IdWeek, StartPeriod, EndPeriod) VALUES ('91860000-0000-0000-0000-000000000001', '91860000-0000-0000-0000-000000000011', 19, '2024-05-05', '2024-05-11'), ('91860000-0000-0000-0000-000000000002', '91860000-0000-0000-0000-000000000012', 19, '2024-05-05', '2024-05-11')");
            // Each tuple holds purchase type, day, order, description, word count and billed flag,
            // with amount = words × 3. Only the first is a billed, non-cancelled May purchase on
            // the confirmed order.
            foreach (var (type, day, order, description, words, billed) in new[] { (1, "2024-05-10", 1, "billed", 2, 1), (2, "2024-05-20", 1, "not billed", 3, 0), (3, "2024-05-21", 1, "cancelled", 2, 1), (1, "2024-05-11", 2, "not confirmed", 2, 1), (1, "2024-06-01", 1, "june", 2, 1) })
                Db.Sql("WORDS", "INSERT INTO Purchase (IdPurchaseType, DateTimePurchase, IdBuyer, IdCompany, Company, IdOrder, IdWeeklyOrder, Description, QttWords, Amount, Billed) VALUES (@type, @day, 91861, 91860, 'Editora 91860', @o, @w, @description, @words, @amount, @billed)",
                    new { type, day, o = $"91860000-0000-0000-0000-00000000000{order}", w = $"91860000-0000-0000-0000-00000000001{order}", description, words, amount = words * 3, billed });

            var period = Get("Words/GetPeriod");
            // The purchase period runs from 1/2018 to the current month.
            Assert.Equal($"1/2018 {DateTime.Today.Month}/{DateTime.Today.Year}", $"{period["primeiroMes"]}/{period["primeiroAno"]} {period["ultimoMes"]}/{period["ultimoAno"]}");
            // The buyer report takes both non-cancelled May purchases of the confirmed order,
            // billed or not. wordAmount 3 equals amount ÷ words in both rows: 6 / 2 and 9 / 3.
            Assert.Equal("billed Nova 3, not billed Alteração 3", Join(Post("Words/PurchaseByBuyer/", "{\"idBuyer\":91861,\"period\":\"2024-05-01\"}").OrderBy(x => (string)x["description"]), x => $"{x["description"]} {x["purchaseType"]} {(double)x["wordAmount"]}"));
            // The company report keeps only the billed purchase.
            Assert.Equal("billed", Join(Post("Words/PurchaseByCompany/", "{\"idCompany\":91860,\"period\":\"2024-05-01\"}"), x => x["description"]));
            var consolidated = Post("Words/PurchaseConsolidateByCompany/", "{\"idCompany\":47,\"period\":\"2024-05-01\"}").Single(x => (int)x["idCompany"] == 91860);
            // Only the billed purchase counts: 1 week, 2 words, 3 per word and 6 in all.
            Assert.Equal("1 2 3 6", $"{consolidated["qttWeeks"]} {consolidated["qttWords"]} {(double)consolidated["wordAmount"]} {(double)consolidated["amount"]}");
            // The consolidated report is for company 47 only; a report without its key answers nothing.
            Assert.Equal(JTokenType.Null, Post("Words/PurchaseConsolidateByCompany/", "{\"idCompany\":91860,\"period\":\"2024-05-01\"}").Type);
            // Without idBuyer, the buyer report answers null.
            Assert.Equal(JTokenType.Null, Post("Words/PurchaseByBuyer/", "{\"period\":\"2024-05-01\"}").Type);
        }

        /// <summary>The metrics of week 9187...1 for the words "copa" and "eleicao", with their devices, websites and places (country Z8).</summary>
        static void SeedMetrics()
        {
            // Every metric table loses this week's rows before it is seeded again.
            foreach (var t in new[] { "MetricsTotal", "MetricsMap", "MetricsWordCloud", "MetricsWebsite", "MetricsDayPart", "MetricsDaily", "MetricsUrl" })
                Db.Sql("WORDS", $"DELETE FROM [{t}] WHERE IdWeeklyOrder = @Week", new { Week });
            // The inserts list no columns and follow the table order. MetricsTotal rows hold week,
            // device, page views, unique browsers and sessions, so desktop sums to 150, 15 and 30.
            Db.Sql("WORDS", "DELETE FROM TypeDevice WHERE IdDeviceType IN (1, 2, 3); INSERT INTO TypeDevice VALUES (1, 'Web'), (2, 'Desktop'), (3, 'Smartphone');"
                + "DELETE FROM TypeDayPart WHERE IdDayPartType IN (1, 2); INSERT INTO TypeDayPart VALUES (1, 'Semana'), (2, 'Final de Semana');"
                + "INSERT INTO MetricsTotal VALUES (@Week, 2, 100, 10, 20), (@Week, 2, 50, 5, 10), (@Week, 3, 7, 1, 2);"
                + "INSERT INTO MetricsMap VALUES (@Week, 'copa', 2, 'Z8', 'Z8A', 'Z8A-1', 'Z8D1', 30, 3, 4), (@Week, 'copa', 3, 'Z8', 'Z8A', 'Z8A-2', 'Z8D1', 5, 1, 1), (@Week, 'eleicao', 2, 'Z8', 'Z8B', 'Z8B-1', 'Z8D2', 8, 2, 2);"
                + "INSERT INTO MetricsWordCloud VALUES (@Week, 'copa', 'selecao', 40), (@Week, 'copa', 'copa', 99), (@Week, 'copa', 'tite', 12), (@Week, 'copa', '20240305', 50), (@Week, 'copa', 'zzstop918', 70);"
                + "INSERT INTO MetricsWebsite VALUES (@Week, 'copa', 91871, 10, 2, 3), (@Week, 'eleicao', 91871, 5, 1, 1), (@Week, 'copa', 91872, 9, 9, 9);"
                + "INSERT INTO MetricsDayPart VALUES (@Week, 'copa', 9, 1, 2, 10, 5, 6), (@Week, 'copa', 9, 1, 3, 4, 2, 2), (@Week, 'copa', 20, 2, 2, 6, 3, 3), (@Week, 'copa', 21, 1, 2, 30, 15, 18);"
                + "INSERT INTO MetricsDaily VALUES (@Week, 'copa', '2024-03-04', 10, 2, 3), (@Week, 'eleicao', '2024-03-04', 5, 1, 1), (@Week, 'copa', '2024-03-05', 7, 1, 2);"
                + "INSERT INTO MetricsUrl VALUES (@Week, 'copa', 'Jogo', 'http://a.test/1', 10, 2, 3), (@Week, 'copa', 'Jogo', 'http://a.test/1', 5, 1, 1), (@Week, 'copa', 'Outro', 'http://a.test/2', 30, 3, 3)", new { Week });
            // The stop word is added in the CYSATIX database; the word cloud leaves it out.
            Db.Sql("CYSATIX", "DELETE FROM cysatix.dbo.StopWord WHERE Word = 'zzstop918'; INSERT INTO cysatix.dbo.StopWord (Word) VALUES ('zzstop918')");
            // Only website 91871 gets a row. The Z8 rows give each admin-area-2 key its state,
            // city and DMA.
            Db.Sql("WEB", "DELETE FROM webaudit.dbo.[website] WHERE idWebsite IN (91871, 91872); INSERT INTO webaudit.dbo.[website] (idWebsite, idCompany, idWebsiteStatus, brand) VALUES (91871, 91870, 1, 'Portal 91871');"
                + "DELETE FROM webaudit.dbo.[geo_admin_area_level_2] WHERE countryShortName = 'Z8'; INSERT INTO webaudit.dbo.[geo_admin_area_level_2] VALUES "
                + "('Z8A-1', 'Z8', 'Z8A', 'ZA', 'Estado A 918', 'Cidade918 Um', 'Z8D1'), ('Z8A-2', 'Z8', 'Z8A', 'ZA', 'Estado A 918', 'Cidade918 Dois', 'Z8D1'), ('Z8B-1', 'Z8', 'Z8B', 'ZB', 'Estado B 918', 'Outra 918', 'Z8D2')");
        }

        [Fact]
        public void TheDashboardSumsTheWeeksMetrics()
        {
            SeedMetrics();
            // Opens the heat map filter inside Filter; each call closes both objects with "}}".
            string map = Filter + ",\"wordsHeatMapFilter\":{";

            // Desktop sums its two rows, 100 + 50, 10 + 5 and 20 + 10, while smartphone has a
            // single row.
            Assert.Equal("Desktop 150 15 30, Smartphone 7 1 2", Join(Post("Words/GrandTotal", Filter + "}"), x => $"{x["device"]} {x["pageViews"]} {x["uniqueBrowsers"]} {x["sessions"]}"));
            // The word list shows every word of the weeks, whatever word is chosen; the cloud leaves out the chosen words, the stop words and 8-digit numbers.
            Assert.Equal("copa Desktop 30, eleicao Desktop 8, copa Smartphone 5", Join(Post("Words/WordList", Filter + "}").OrderBy(x => $"{x["device"]} {x["word"]}"), x => $"{x["word"]} {x["device"]} {x["pageViews"]}"));
            Assert.Equal("selecao 40, tite 12", Join(Post("Words/WordCloud", Filter + "}"), x => $"{x["text"]} {x["weight"]}"));
            // The 91872 row has no website and eleicao is not a chosen word, so one row remains.
            Assert.Equal("Portal 91871 10 2 3", Join(Post("Words/WebsiteList", Filter + "}"), x => $"{x["website"]} {x["pageViews"]} {x["uniqueBrowsers"]} {x["sessions"]}"));
            // Rows that share a title and URL are summed (Jogo is 10 + 5 = 15), and the larger
            // total comes first.
            Assert.Equal("Outro 30, Jogo 15", Join(Post("Words/UrlList", Filter + "}"), x => $"{x["title"]} {x["pageViews"]}"));
            var daily = Post("Words/DailyList", Filter + "}");
            // Days are answered month first. The copa series holds 10 and 7, and eleicao's 5 does
            // not count.
            Assert.Equal("03/04/2024, 03/05/2024: 10, 7", $"{Join(daily["daysList"], x => x)}: {Join(daily["seriesList"][0]["data"], x => (double)x)}");

            // Keys come back lower-cased. The first three world series give 35 = 30 + 5, then the
            // desktop 30 and the smartphone 5.
            Assert.Equal("35, 30, 5", Join(Post("Words/HeatMap", map + "\"isWorld\":true}}").Take(3), m => m["pageViews"]["data"].Single(d => (string)d["key"] == "z8")["value"]));
            // A state key maps the state's cities.
            Assert.Equal("z8a-1 30, z8a-2 5", Join(Post("Words/HeatMap", map + "\"geoKey\":\"Z8A\"}}")[0]["pageViews"]["data"], d => $"{d["key"]} {d["value"]}"));
            // The DMA map sums unique browsers over the area's cities: 3 + 1 = 4.
            Assert.Equal("z8d1 4", Join(Post("Words/HeatMap", map + "\"isDma\":true,\"geoKey\":\"Z8\"}}")[0]["uniqueBrowsers"]["data"], d => $"{d["key"]} {d["value"]}"));

            // Twelve charts; tablets have no metrics at all, and their share stays empty instead of failing.
            var dayParts = Post("Words/DayParts", Filter + "}");
            Assert.Equal(12, dayParts.Count());
            // At hour 9, series 0 and 1 of chart 0 hold the desktop 10 and the smartphone 4 of day
            // part 1.
            Assert.Equal("10, 4", Join(dayParts[0]["seriesList"].Take(2), s => (double)s["data"][9]));
            // Chart 3 holds the desktop page views of day part 2, which are 6 at hour 20.
            Assert.Equal(6m, (decimal)dayParts[3]["seriesList"][0]["data"][20]);
            // Chart 6 holds shares: 25 is the desktop's 10 at hour 9 out of its 40 page views in
            // day part 1 (10 + 30).
            Assert.Equal(25m, (decimal)dayParts[6]["seriesList"][0]["data"][9]);
            Assert.All(dayParts[6]["seriesList"][2]["data"], x => Assert.Equal(JTokenType.Null, x.Type));
        }

        [Fact]
        public void TheLookUpsListDevicesAndPlaces()
        {
            SeedMetrics();
            // Adds the Z8 country and Z8A state names for their look-ups.
            Db.Sql("WEB", "DELETE FROM webaudit.dbo.[geo_country] WHERE countryShortName = 'Z8'; INSERT INTO webaudit.dbo.[geo_country] VALUES ('Z8', 'Pais 918');"
                + "DELETE FROM webaudit.dbo.[geo_admin_area_level_1] WHERE idAdminAreaLevel1 = 'Z8A'; INSERT INTO webaudit.dbo.[geo_admin_area_level_1] VALUES ('Z8A', 'Estado A 918')");

            var devices = Get("Words/DeviceList").Select(x => (int)x["idDeviceType"]).ToList();
            Assert.Contains(2, devices);
            // Type 1 is left out of the device list, while type 2 is in it.
            Assert.DoesNotContain(1, devices);
            Assert.Equal("Pais 918", (string)Get("Words/CountryList").Single(x => (string)x["countryShortName"] == "Z8")["countryLongName"]);
            Assert.Equal("Estado A 918", (string)Get("Words/StateList").Single(x => (string)x["idAdminAreaLevel1"] == "Z8A")["adminAreaLevel1LongName"]);
            // The city search answers the two names that hold Cidade918 and skips the third city.
            Assert.Equal("Cidade918 Dois, Cidade918 Um", Join(Get("Words/CityList/?city=Cidade918").OrderBy(x => (string)x["adminAreaLevel2LongName"]), x => x["adminAreaLevel2LongName"]));
        }

        /// <summary>The rows of the workbook an export answers, each as its cells' values joined by spaces.</summary>
        static List<string> Sheet(string report, string body)
        {
            // The export answers the workbook as a base64 string, which is decoded into memory and
            // opened with EPPlus.
            using (var package = new ExcelPackage(new MemoryStream(Convert.FromBase64String((string)Post($"Words/{report}/Export", body)))))
            {
                var sheet = package.Workbook.Worksheets[1];
                // Each used row becomes its non-null cell values joined by spaces, so blank cells
                // leave no trace.
                return Enumerable.Range(1, sheet.Dimension.End.Row).Select(r => string.Join(" ", Enumerable.Range(1, sheet.Dimension.End.Column)
                    .Select(c => sheet.Cells[r, c].Value).Where(v => v != null))).ToList();
            }
        }

        [Fact]
        public void EachExportHoldsItsReportsRows()
        {
            SeedMetrics();
            string map = Filter + ",\"wordsHeatMapFilter\":{";

            // The sheet starts with a title row and a header row before the data.
            Assert.Equal(new[] { "Total Geral de Palavras", "Device PageViews UniqueBrowsers Sessions", "Desktop 150 15 30", "Smartphone 7 1 2" }, Sheet("GrandTotal", Filter + "}"));
            // Skip(1) passes over the title row.
            Assert.Equal(new[] { "Website Page Impressions Unique Browsers Sessions", "Portal 91871 10 2 3" }, Sheet("WebsiteList", Filter + "}").Skip(1));
            // Each tuple holds a report, its row count and one expected row; the count is the two
            // top rows plus the data, such as WordList's 2 + 3 or DayParts' 2 + 24 × 6. A date
            // cell reads as its OLE Automation number.
            foreach (var (report, rows, row) in new[] { ("WordList", 5, "eleicao Desktop 8 2 2"), ("WordCloud", 4, "tite 12"), ("UrlList", 4, "Jogo http://a.test/1 15 3 4"),
                ("DailyList", 4, $"{new DateTime(2024, 3, 5).ToOADate()} 7 1 2"), ("DayParts", 2 + 24 * 6, "9 10 4 0 0 0 PageViews Semana") })
            {
                var sheet = Sheet(report, Filter + "}");
                Assert.Equal(rows, sheet.Count);
                Assert.Contains(row, sheet);
            }

            // Skip(2) passes over the title and header. The world rows are per country and device
            // and cover only the copa places.
            Assert.Equal(new[] { "Z8 Desktop 30 3 4", "Z8 Smartphone 5 1 1" }, Sheet("HeatMap", map + "\"isWorld\":true}}").Skip(2));
            // The country level adds the state's short code and name.
            Assert.Equal(new[] { "Z8 ZA Estado A 918 Desktop 30 3 4", "Z8 ZA Estado A 918 Smartphone 5 1 1" }, Sheet("HeatMap", map + "\"isCountry\":true,\"geoKey\":\"Z8\"}}").Skip(2));
            // The state level adds each city's name.
            Assert.Equal(new[] { "Z8 ZA Estado A 918 Cidade918 Um Desktop 30 3 4", "Z8 ZA Estado A 918 Cidade918 Dois Smartphone 5 1 1" }, Sheet("HeatMap", map + "\"geoKey\":\"Z8A\"}}").Skip(2));
            // The DMA keys are looked up among the areas of the chosen country.
            Assert.Equal(new[] { "Z8 Z8D1 Desktop 30 3 4", "Z8 Z8D1 Smartphone 5 1 1" }, Sheet("HeatMap", map + "\"isDma\":true,\"geoKey\":\"Z8\"}}").Skip(2));
        }
    }
}
