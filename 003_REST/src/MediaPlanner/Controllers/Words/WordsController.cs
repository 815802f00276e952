/*
 * Serves the HTTP API for the words dashboard: the buyer permission workflow, word orders,
 * reporting queries and their spreadsheet-style exports. Nearly every action hands its input to
 * the single WordsServices instance that the constructor creates. The three order-writing actions
 * NewOrder, UpdateCompletelyOrder and UpdateOrder first normalize every entry of both word arrays
 * before calling the service. EditBuyer, SendRequest, NewOrder and ConfirmationOrder follow their
 * service call with an HTML email built by a private helper and sent through EmailManager. In
 * NewOrder, that email's result decides whether the order is kept or rolled back. Each export
 * action re-runs the matching query and passes the rows to WordsExport, returning its string.
 */
using Entities._Shared;
using Entities.Email;
using Entities.Revenue;
using Entities.Words;
using REST.Cysatix.Filters;
using Newtonsoft.Json;
using REST.Cysatix.Infrastructure;
using REST.MediaPlanner.Exports;
using REST.MediaPlanner.Infrastructure;
using REST.MediaPlanner.ViewModels.TagCloud;
using Services;
using Services.Words;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.MediaPlanner.Controllers.Words
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class WordsController : ApiController
    {
        /// <summary>
        /// Assigned only in the parameterless constructor. Web API creates a controller per request
        /// by default, so each request works with its own service object.
        /// </summary>
        private readonly WordsServices _wordsService;

        #region Construtores
        public WordsController()
        {
            this._wordsService = new WordsServices();
        }
        #endregion

        /// <summary>
        /// Posts the user's email, both ids, a fixed system tag and the key from app settings as
        /// JSON to api/auth/build on the configured auth URL. The response body is returned as-is
        /// whatever the status code, so the caller receives an error body the same way it would
        /// receive a token.
        /// </summary>
        [DeflateCompression]
        [HttpPost]
        [Route("Words/QuavomexToken")]
        public async Task<string> CreateQuavomexToken([FromBody] Entities._Shared.User user)
        {
            using (var client = new HttpClient())
            {
                // The relative path posted below is resolved against this base by URI rules, so a
                // base with a path segment must end in a slash or that segment is replaced.
                client.BaseAddress = new Uri(System.Configuration.ConfigurationManager.AppSettings["QuavomexAuthUrl"]);

                Dictionary<string, string> obj = new Dictionary<string, string>()
                {
                    { "user", user.Email }
                };

                // The dictionary holds only strings, so ids go out as decimal text: IdUsername 42
                // and IdCompany 7 serialize as "idUser":"42" and "company":"7".
                obj.Add("idUser", user.IdUsername.ToString());
                obj.Add("company", user.IdCompany.ToString());
                obj.Add("system", "words");
                obj.Add("key", System.Configuration.ConfigurationManager.AppSettings["QuavomexAuthKey"]);

                // Sends the JSON as UTF-8 with an application/json content type.
                StringContent hcBody = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json");

                var response = await client.PostAsync("api/auth/build", hcBody);

                var accessToken = await response.Content.ReadAsStringAsync();

                return accessToken;
            }
        }

        [DeflateCompression]
        [HttpGet]
        [Route("Words/HasAuthorization/{idCompany}/{idUser}")]
        public async Task<bool> HasAuthorization([FromUri] int idCompany, [FromUri] int idUser)
        {
            return await _wordsService.HasAuthorization(idCompany, idUser);
        }

        [DeflateCompression]
        [HttpGet]
        [Route("Words/FetchBuyers/{idCompany}")]
        public async Task<IEnumerable<Buyer>> FetchBuyers([FromUri] int idCompany)
        {
            return await _wordsService.FetchBuyers(idCompany);
        }

        /// <summary>
        /// The email is built from the buyer the service returns, not the posted one, so the saved
        /// Permission value picks the grant or rejection text. The email's Retorno is discarded,
        /// and the saved buyer is returned whether or not the email went out.
        /// </summary>
        [DeflateCompression]
        [HttpPost]
        [Route("Words/EditBuyer")]
        public async Task<Buyer> EditBuyer([FromBody] Buyer buyer)
        {
            Buyer b = await _wordsService.EditBuyer(buyer);

            SendEmailPermission(b);
            return b;
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/SendRequest")]
        public async Task<bool> SendRequest([FromBody] Entities._Shared.User user)
        {
            // A user who is already a buyer only triggers the resend version of the request email,
            // and NewBuyer is not called again. For a new user, the buyer record is created first
            // and the email is sent only if that succeeds, so false means either the insert or the
            // email failed.
            bool exists = await _wordsService.VerifyBuyer(user);

            if (exists)
            {
                return SendEmailRequest(user, true).resultado;
            }

            bool sucesso = await _wordsService.NewBuyer(user);

            if (sucesso)
            {
                sucesso = SendEmailRequest(user).resultado;
            }

            return sucesso;
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/NewOrder")]
        public async Task<bool> NewOrder([FromBody] WordsNewOrder wordsNewOrder)
        {
            // The server overwrites any client-sent id, time and type. Every new order gets a
            // fresh Guid, the local server time and PurchaseType 1, and the rollback below depends
            // on that Guid.
            wordsNewOrder.IdOrder = Guid.NewGuid();
            wordsNewOrder.PurchaseTime = DateTime.Now;
            wordsNewOrder.PurchaseType = 1;

            bool sucesso;

            // Both arrays are rewritten in place and must be non-null. Each word goes through
            // AccentsHelper.Remove, then ToLower and Trim, so " Brasil " is stored as "brasil".
            // The service and the emails only ever see the normalized forms.
            for (int i = 0; i < wordsNewOrder.WordsRejectedList.Length; i++)
            {
                wordsNewOrder.WordsRejectedList[i] = Services.Helpers.AccentsHelper.Remove(wordsNewOrder.WordsRejectedList[i]).ToLower().Trim();
            }

            for (int i = 0; i < wordsNewOrder.WordsList.Length; i++)
            {
                wordsNewOrder.WordsList[i] = Services.Helpers.AccentsHelper.Remove(wordsNewOrder.WordsList[i]).ToLower().Trim();
            }

            sucesso = await _wordsService.NewOrder(wordsNewOrder);

            if (sucesso)
            {
                // The purchase email is sent only after the order is saved, and its result
                // replaces the save result. A saved order whose email fails therefore counts as a
                // failure.
                sucesso = SendEmail(wordsNewOrder).resultado;

            }

            // Runs when either the save or the email failed, using the IdOrder assigned above. The
            // action returns false in both cases.
            if (!sucesso)
            {
                _wordsService.RollBackNewOrder(wordsNewOrder.IdOrder);
            }
           

            return sucesso;
        }

        /// <summary>
        /// Applies the same timestamp refresh and word normalization as NewOrder but keeps the
        /// client's IdOrder, sends no email and has no rollback. The service result is returned
        /// directly.
        /// </summary>
        [DeflateCompression]
        [HttpPost]
        [Route("Words/UpdateCompletelyOrder")]
        public async Task<bool> UpdateCompletelyOrder([FromBody] WordsNewOrder wordsNewOrder)
        {
            wordsNewOrder.PurchaseTime = DateTime.Now;

            for (int i = 0; i < wordsNewOrder.WordsRejectedList.Length; i++)
            {
                wordsNewOrder.WordsRejectedList[i] = Services.Helpers.AccentsHelper.Remove(wordsNewOrder.WordsRejectedList[i]).ToLower().Trim();
            }

            for (int i = 0; i < wordsNewOrder.WordsList.Length; i++)
            {
                wordsNewOrder.WordsList[i] = Services.Helpers.AccentsHelper.Remove(wordsNewOrder.WordsList[i]).ToLower().Trim();
            }

            return await _wordsService.UpdateCompletelyOrder(wordsNewOrder);
        }

        /// <summary>
        /// Same preprocessing as UpdateCompletelyOrder: PurchaseTime is reset to now and both word
        /// arrays are normalized in place before the service call.
        /// </summary>
        [DeflateCompression]
        [HttpPost]
        [Route("Words/UpdateOrder")]
        public async Task<bool> UpdateOrder([FromBody] WordsNewOrder wordsNewOrder)
        {
            wordsNewOrder.PurchaseTime = DateTime.Now;
            
            for (int i = 0; i < wordsNewOrder.WordsRejectedList.Length; i++)
            {
                wordsNewOrder.WordsRejectedList[i] = Services.Helpers.AccentsHelper.Remove(wordsNewOrder.WordsRejectedList[i]).ToLower().Trim();
            }

            for (int i = 0; i < wordsNewOrder.WordsList.Length; i++)
            {
                wordsNewOrder.WordsList[i] = Services.Helpers.AccentsHelper.Remove(wordsNewOrder.WordsList[i]).ToLower().Trim();
            }

            return await _wordsService.UpdateOrder(wordsNewOrder);
        }

        /// <summary>
        /// The order goes to the service exactly as posted, without a timestamp change or word
        /// normalization.
        /// </summary>
        [DeflateCompression]
        [HttpPost]
        [Route("Words/UpdatePermissions")]
        public async Task<bool> UpdatePermissions([FromBody] WordsNewOrder wordsNewOrder)
        {
           
            return await _wordsService.UpdatePermissions(wordsNewOrder);
        }

        /// <summary>
        /// The confirmation id arrives in the body as a bare string. The link that SendEmail puts
        /// in the purchase email carries IdOrder and QtdUpdate joined by '*'.
        /// </summary>
        [DeflateCompression]
        [HttpPost]
        [Route("Words/ConfirmationOrder/{idUser}")]
        public async Task<string> ConfirmationOrder([FromUri] int idUser, [FromBody] string idConfirmation)
        {
            WordsNewOrder wordsNewOrder = await _wordsService.ConfirmationOrder(idUser, idConfirmation);

            // Success is recognized by a case-sensitive substring test on the service's
            // Confirmation message, which must be non-null. Only then is the confirmation email
            // sent, and the message is returned either way.
            if (wordsNewOrder.Confirmation.Contains("sucesso"))
            {
                SendEmailConfirmation(wordsNewOrder);
            }

            return wordsNewOrder.Confirmation;
        }

        /// <summary>
        /// Because the id is a simple type read [FromBody], Web API expects the body to be a JSON
        /// string literal, such as the id wrapped in double quotes, and not a JSON object.
        /// </summary>
        [DeflateCompression]
        [HttpPost]
        [Route("Words/CancelProcessOrder")]
        public async Task<bool> CancelProcessOrder([FromBody] string idOrder)
        {
            return await _wordsService.CancelProcessOrder(idOrder);
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/CancelOrder")]
        public async Task<bool> CancelOrder([FromBody] string idOrder)
        {
            return await _wordsService.CancelOrder(idOrder);
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/FetchOrder/{idUser}")]
        public async Task<WordsNewOrder> FetchOrder([FromUri] int idUser, [FromBody] string idOrder)
        {
            return await _wordsService.FetchOrder(idUser, idOrder);
        }

        [DeflateCompression]
        [HttpGet]
        [Route("Words/OrderList/{idBuyer}")]
        public async Task<IEnumerable<object>> OrderList([FromUri] int idBuyer)
        {
            return await _wordsService.OrderList(idBuyer);
        }

        [DeflateCompression]
        [HttpGet]
        [Route("Words/WeeklyOrderList/{idOrder}")]
        public async Task<IEnumerable<object>> WeeklyOrderList([FromUri] string idOrder)
        {
            return await _wordsService.WeeklyOrderList(idOrder);
        }

        /// <summary>
        /// This route has no id and returns the periods synchronously. The overload below shares
        /// the prefix and returns the weekly entries of one order.
        /// </summary>
        [DeflateCompression]
        [HttpGet]
        [Route("Words/WeekList/")]
        public IEnumerable<Period> WeekList()
        {
            return _wordsService.WeekList();
        }

        [DeflateCompression]
        [HttpGet]
        [Route("Words/WeekList/{idOrder}")]
        public async Task<IEnumerable<WeeklyOrder>> WeekList([FromUri] string idOrder)
        {
            return await _wordsService.WeekList(idOrder);
        }



        [DeflateCompression]
        [HttpGet]
        [Route("Words/GetPeriod")]
        public async Task<PeriodRevenue> GetPeriod()
        {
            return await _wordsService.GetPeriod();
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/PurchaseByBuyer/")]
        public async Task<IEnumerable<object>> PurchaseByBuyer([FromBody] FilterPurchase filter)
        {
            return await _wordsService.PurchaseByBuyer(filter);
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/PurchaseByCompany/")]
        public async Task<IEnumerable<object>> PurchaseByCompany([FromBody] FilterPurchase filter)
        {
            return await _wordsService.PurchaseByCompany(filter);
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/PurchaseConsolidateByCompany/")]
        public async Task<IEnumerable<object>> PurchaseConsolidateByCompany([FromBody] FilterPurchase filter)
        {
            return await _wordsService.PurchaseConsolidateByCompany(filter);
        }

        [DeflateCompression]
        [HttpGet]
        [Route("Words/GetUbc/")]
        public async Task<float> GetUbc()
        {
            return await _wordsService.GetLastUbc();
        }
        
        [DeflateCompression]
        [HttpGet]
        [Route("Words/GetPrice/")]
        public async Task<float> GetPrice()
        {
            return await _wordsService.GetPrice();
        }

        [DeflateCompression]
        [HttpGet]
        [Route("Words/OrderListAntigo/{idBuyer}")]
        public async Task<IEnumerable<object>> OrderListAntigo([FromUri] int idBuyer)
        {
            return await _wordsService.OrderListAntigo(idBuyer);
        }

        [DeflateCompression]
        [HttpGet]
        [Route("Words/WeeklyOrderListAntigo/{idOrder}")]
        public async Task<IEnumerable<object>> WeeklyOrderListAntigo([FromUri] string idOrder)
        {
            return await _wordsService.WeeklyOrderListAntigo(idOrder);
        }

        [DeflateCompression]
        [HttpGet]
        [Route("Words/DeviceList")]
        public async Task<IEnumerable<object>> DeviceList()
        {
            return await _wordsService.DeviceList();
        }

        [DeflateCompression]
        [HttpGet]
        [Route("Words/CountryList")]
        public async Task<IEnumerable<object>> CountryList()
        {
            return await _wordsService.CountryList();
        }

        [DeflateCompression]
        [HttpGet]
        [Route("Words/StateList")]
        public async Task<IEnumerable<object>> StateList()
        {
            return await _wordsService.StateList();
        }

        /// <summary>
        /// The route has no placeholder, so city comes from the query string, as in
        /// Words/CityList/?city=x. It is null when the parameter is omitted.
        /// </summary>
        [DeflateCompression]
        [HttpGet]
        [Route("Words/CityList/")]
        public async Task<IEnumerable<object>> CityList([FromUri] string city)
        {
            return await _wordsService.CityList(city);
        }

        [DeflateCompression]
        [HttpGet]
        [Route("Words/OrderDashboardList/{idRequester}")]
        public async Task<IEnumerable<object>> OrderDashboardList([FromUri] int idRequester)
        {
            return await _wordsService.OrderDashboardList(idRequester);
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/GrandTotal")]
        public async Task<IEnumerable<GrandTotal>> GrandTotal([FromBody] WordsFilter wordsFilter)
        {
            return await _wordsService.GrandTotal(wordsFilter);
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/WordList")]
        public async Task<IEnumerable<WordList>> WordList([FromBody] WordsFilter wordsFilter)
        {
            return await _wordsService.WordList(wordsFilter);
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/WordCloud")]
        public async Task<IEnumerable<object>> WordCloud([FromBody] WordsFilter wordsFilter)
        {
            // Reshapes each row for the tag-cloud view: the word becomes Text and its PageViews
            // become Weight. The projection is lazy and runs when the response is serialized.
            var temp = await _wordsService.WordCloud(wordsFilter);

            return temp.Select(x => new TagCloudVM
                                {
                                    Text = x.WordCloud,
                                    Weight = x.PageViews
                                });
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/WebsiteList")]
        public async Task<IEnumerable<Websites>> WebsiteList([FromBody] WordsFilter wordsFilter)
        {
            return await _wordsService.WebsiteList(wordsFilter);
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/HeatMap")]
        public async Task<IEnumerable<object>> HeatMap([FromBody] WordsFilter wordsFilter)
        {
            return await _wordsService.HeatMap(wordsFilter);
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/DayParts")]
        public async Task<IEnumerable<object>> DayParts([FromBody] WordsFilter wordsFilter)
        {
            return await _wordsService.DayParts(wordsFilter);
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/DailyList")]
        public async Task<object> DailyList([FromBody] WordsFilter wordsFilter)
        {
            return await _wordsService.DailyList(wordsFilter);
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/UrlList")]
        public async Task<IEnumerable<object>> UrlList([FromBody] WordsFilter wordsFilter)
        {
            return await _wordsService.UrlList(wordsFilter);
        }

        /// <summary>
        /// Like every export action below, this runs the same service query as the on-screen
        /// endpoint with the same filter and hands the materialized list to WordsExport. The string
        /// it builds is returned to the client.
        /// </summary>
        [DeflateCompression]
        [HttpPost]
        [Route("Words/GrandTotal/Export")]
        public async Task<string> GrandTotalExport([FromBody] WordsFilter wordsFilter)
        {
            var t = await _wordsService.GrandTotal(wordsFilter);

            return WordsExport.GrandTotal(t.ToList());
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/WordList/Export")]
        public async Task<string> WordListExport([FromBody] WordsFilter wordsFilter)
        {
            var c = await _wordsService.WordList(wordsFilter);

            return WordsExport.WordList(c.ToList());
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/WordCloud/Export")]
        public async Task<string> WordCloudExport([FromBody] WordsFilter wordsFilter)
        {
            var temp = await _wordsService.WordCloud(wordsFilter);

            return WordsExport.WordCloud(temp.ToList());
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/WebsiteList/Export")]
        public async Task<string> WebsiteListExport([FromBody] WordsFilter wordsFilter)
        {
            var temp = await _wordsService.WebsiteList(wordsFilter);

            // Only Website, PageViews, UniqueBrowsers and Sessions are copied into the view model,
            // so any other field of Websites stays out of the export.
            return WordsExport.WebsiteList(temp.Select(x => new ViewModels._Shared.WebsitesVM
            {
                Website = x.Website,
                PageViews = x.PageViews,
                UniqueBrowsers = x.UniqueBrowsers,
                Sessions = x.Sessions
            }).ToList());
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/HeatMap/Export")]
        public async Task<string> HeatMapExport([FromBody] WordsFilter wordsFilter)
        {
            // The service returns one list whose element type depends on the map level, and the
            // filter flags select the matching overload.
            var c = await _wordsService.HeatMapExport(wordsFilter);


            // Flags are tested in the order IsWorld, IsDma, IsCountry, so if several are true the
            // first one wins, and with none set the city overload is used. Each cast uses as, so a
            // list whose type doesn't match the chosen flag reaches WordsExport as null.
            // WordsHeatMapFilter must be non-null.
            if (wordsFilter.WordsHeatMapFilter.IsWorld)
            {
                return WordsExport.HeatMap(c as List<MapExcelCountry>);
            }
            else if (wordsFilter.WordsHeatMapFilter.IsDma)
            {
                return WordsExport.HeatMap(c as List<MapExcelDMA>);
            }
            else if (wordsFilter.WordsHeatMapFilter.IsCountry)
            {
                return WordsExport.HeatMap(c as List<MapExcelState>);
            }

            return WordsExport.HeatMap(c as List<MapExcelCity>);
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/DayParts/Export")]
        public async Task<string> WordDayPartsExport([FromBody] WordsFilter wordsFilter)
        {
            // The day-parts export result is passed on unchanged, while the other exports call
            // ToList on their query results first.
            var t = await _wordsService.DayPartsExport(wordsFilter);

            return WordsExport.DayParts(t);
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/DailyList/Export")]
        public async Task<string> DailyListExport([FromBody] WordsFilter wordsFilter)
        {
            var t = await _wordsService.DailyListExport(wordsFilter);

            return WordsExport.DailyList(t.ToList());
        }

        [DeflateCompression]
        [HttpPost]
        [Route("Words/UrlList/Export")]
        public async Task<string> UrlListExport([FromBody] WordsFilter wordsFilter)
        {
            var x = await _wordsService.UrlList(wordsFilter);

            return WordsExport.UrlList(x.ToList());
        }

        #region Métodos privados
        /// <summary>
        /// Builds the purchase email sent from the order's own email address with no explicit
        /// recipient. An optional weekly block and an optional past-weeks block precede the order
        /// details and the confirmation link. Monetary values are taken from the order as given;
        /// nothing is computed here.
        /// </summary>
        private Retorno SendEmail(WordsNewOrder wordsNewOrder)
        {
            string emailFrom = wordsNewOrder.Email;
            string emailSubject = "[QUAVOMEX - Dashboard de Palavras] - Confirmação de Compra";

            StringBuilder emailText = new StringBuilder();

            emailText.AppendLine("<p><b>Foi solicitada uma compra para o dashboard de palavras:<b></p>");
            emailText.AppendLine("<p>O faturamento dessa compra será encaminhado ao financeiro no início do mês subsequente a data de realização da mesma.</p>");
            emailText.AppendLine("<br>");
            if (wordsNewOrder.IsWeekly)
            {
                emailText.AppendLine("<p><b>Foi selecionado a opção (Semanas Seguintes), onde só será feito lançamento de cobrança em sua conta ao término de cada semana processada.</b></p>");
                // The pt-BR "N" format uses '.' for thousands and ',' for decimals with two
                // places, so an AmountWeek of 1234.5 prints as 1.234,50.
                emailText.AppendLine("<p>Caso não haja nenhuma alteração de palavras o custo por semana será de R$" + String.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:N}", wordsNewOrder.AmountWeek) + "</p>");
            }

            // The past-weeks block appears only when WeeksList has at least one entry. It shows
            // that count, the per-week AmountWeek and the total Amount; with three weeks, for
            // example, it shows 3 next to both stored amounts.
            if (wordsNewOrder.WeeksList.Count() > 0)
            {
                emailText.AppendLine("<p><b>Semanas Anteriores Selecionadas:</b></p>");
                emailText.AppendLine("<p>Quantidade de Semana(s): " + wordsNewOrder.WeeksList.Count() + "</p>");
                emailText.AppendLine("<p>Custo por semana: R$" + String.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:N}", wordsNewOrder.AmountWeek) + "</p>");
                emailText.AppendLine("<p>Custo total: R$" + String.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:N}", wordsNewOrder.Amount) + "</p>");

                emailText.AppendLine("<br>");
            }

            emailText.AppendLine(string.Format("<p>Solicitante: {0}</p>", wordsNewOrder.Buyer));            
            emailText.AppendLine(string.Format("<p>Título: {0}</p>", wordsNewOrder.Title));
            // These lists are joined after the action has normalized them, so the email shows
            // lower-cased, trimmed words separated by ", ".
            emailText.AppendLine(string.Format("<p>Palavras/Termos: {0}</p>", string.Join(", ", wordsNewOrder.WordsList)));
            emailText.AppendLine(string.Format("<p>Palavras/Termos Rejeitadas: {0}</p>", string.Join(", ", wordsNewOrder.WordsRejectedList)));

            emailText.AppendLine("<br>");

            emailText.AppendLine(string.Format("<p>Clique no link a seguir para confirmar a sua compra para o dashboard de palavras:</p>"));

            // Appended as plain text rather than an anchor. IdOrder and QtdUpdate are joined by
            // '*', so an order with QtdUpdate 0 produces a link ending in its Guid followed by
            // "*0".
            emailText.AppendLine(string.Format("https://portal.example/#/words/confirmacao/{0}*{1}", wordsNewOrder.IdOrder, wordsNewOrder.QtdUpdate));

            emailText.AppendLine("<br><br>");

            emailText.AppendLine("<p><span style='color: red;'>Para qualquer alteração acesse o menu Minha Conta > Dashboard de Palavras.</span></p>");

            return Cysatix.Infrastructure.EmailManager.Send(emailFrom, null, emailSubject, emailText.ToString(), true);
        }

        /// <summary>
        /// Sent after a successful confirmation, from the order's email to two fixed desk
        /// addresses. Unlike the purchase email, it always shows the total Amount and has no
        /// past-weeks block or confirmation link.
        /// </summary>
        private Retorno SendEmailConfirmation(WordsNewOrder wordsNewOrder)
        {
            string emailFrom = wordsNewOrder.Email;
            string emailTo = "sales.desk@mail.example,billing.desk@mail.example";
            string emailSubject = "[QUAVOMEX - Dashboard de Palavras] - Compra Confirmada!";

            StringBuilder emailText = new StringBuilder();

            emailText.AppendLine("<p>Sua compra foi confirmada com sucesso!</p>");
            emailText.AppendLine("<p>O faturamento dessa compra será encaminhado ao financeiro no início do mês subsequente a data de realização da mesma.</p>");
            emailText.AppendLine("<br>");

            emailText.AppendLine("<p>Valor da Compra: R$" + String.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:N}", wordsNewOrder.Amount) + "</p>");
            emailText.AppendLine("<br>");

            // The weekly notice shows the per-week cost in the same pt-BR number format as the
            // total above.
            if (wordsNewOrder.IsWeekly)
            {
                emailText.AppendLine("<p><b>Foi selecionado a opção (Semanas Seguintes), onde só será feito lançamento de cobrança em sua conta ao término de cada semana processada</b></p>");
                emailText.AppendLine("<p>Caso não haja nenhuma alteração de palavras o custo por semana será de R$" + String.Format(System.Globalization.CultureInfo.GetCultureInfo("pt-BR"), "{0:N}", wordsNewOrder.AmountWeek) + "</p>");
            }

            emailText.AppendLine(string.Format("<p>Solicitante: {0}</p>", wordsNewOrder.Buyer));
            emailText.AppendLine(string.Format("<p>Título: {0}</p>", wordsNewOrder.Title));
            emailText.AppendLine(string.Format("<p>Palavras/Termos: {0}</p>", string.Join(", ", wordsNewOrder.WordsList)));
            emailText.AppendLine(string.Format("<p>Palavras/Termos Rejeitadas: {0}</p>", string.Join(", ", wordsNewOrder.WordsRejectedList)));

            emailText.AppendLine("<br><br>");

            emailText.AppendLine("<p><span style='color: red;'>Para qualquer alteração acesse o menu Minha Conta > Dashboard de Palavras.</span></p>");

            return Cysatix.Infrastructure.EmailManager.Send(emailFrom, emailTo, emailSubject, emailText.ToString(), true);
        }

        /// <summary>
        /// Notifies fixed internal addresses that a user asked for purchase permission. exists
        /// switches both the subject, which gets a resend prefix, and the opening sentence. The
        /// user's profile, company, id with username, and email follow in both cases.
        /// </summary>
        private Retorno SendEmailRequest(Entities._Shared.User user, bool exists = false)
        {
            string reenvio = "";
            string emailFrom = "sales.desk@mail.example";
            string emailTo = "approvals.desk@mail.example";

            if (exists)
            {
                reenvio = "(Reenvio) ";
            }

            string emailSubject = string.Format("[QUAVOMEX - Dashboard de Palavras] - {0}Pedido de Solicitação de Compra!", reenvio);

            StringBuilder emailText = new StringBuilder();

            if (exists)
            {
                emailText.AppendLine("<p>O usuário novamente está pedindo a permissão para efetuar a compra de palavras</p>");
            }
            else
            {
                emailText.AppendLine("<p>Existe uma nova solicitação de permissão para efetuar a compra de palavras</p>");
            }

            emailText.AppendLine("<br>");

            emailText.AppendLine(string.Format("<p>Dados do Usuário:</p>"));
            emailText.AppendLine(string.Format("<p>Perfil: {0}</p>", user.Profile));
            emailText.AppendLine(string.Format("<p>Filiado: {0}</p>", user.Company));
            emailText.AppendLine(string.Format("<p>Usuário: {0} - {1}</p>", user.IdUsername, user.Username));
            emailText.AppendLine(string.Format("<p>Email: {0}</p>", user.Email));


            return Cysatix.Infrastructure.EmailManager.Send(emailFrom, emailTo, emailSubject, emailText.ToString(), true);

        }

        /// <summary>
        /// Sent from the buyer's own address to two fixed internal addresses, greeting the buyer by
        /// Username. Permission true produces the grant message; false produces the rejection plus
        /// a request to get in touch.
        /// </summary>
        private Retorno SendEmailPermission(Buyer buyer)
        {
            string emailFrom = buyer.Email;
            string emailTo = "sales.desk@mail.example,approvals.desk@mail.example";
            string emailSubject = "[QUAVOMEX - Dashboard de Palavras] - Notificação do Pedido de Solicitação de Compra!";

            StringBuilder emailText = new StringBuilder();

            if (buyer.Permission)
            {
                emailText.AppendLine(string.Format("<p>Olá {0}, o QUAVOMEX acaba de lhe conceder o acesso à nossa plataforma de compra de palavras!</p>", buyer.Username));
            }
            else
            {
                emailText.AppendLine(string.Format("<p>Olá {0}, o QUAVOMEX rejeitou o seu acesso à nossa plataforma de compra de palavras</p>", buyer.Username));
                emailText.AppendLine("<p>Para maiores esclarecimento por favor entre em contato conosco!</p>");
            }
            
            return Cysatix.Infrastructure.EmailManager.Send(emailFrom, emailTo, emailSubject, emailText.ToString(), true);
        }

        #endregion

    }
}
