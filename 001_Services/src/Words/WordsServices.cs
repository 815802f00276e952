/*
 * Serves as the service layer for word orders and their reports. Most methods pass straight
 * through to WordsRepository, while a few chain several repository calls or reshape repository
 * rows for display and export. The order-writing methods run repository steps in a fixed order and
 * stop at the first guarded step that returns false, without undoing earlier steps. FetchOrder
 * assembles a full WordsNewOrder from the account repository, the words repository and
 * WordsRevenueServices, and ConfirmationOrder builds on it. Report methods take a WordsFilter and
 * turn repository rows into map models, chart models or Excel row lists through MapHelper,
 * DayPartsHelper and DailyHelper.
 */
using Entities._Shared;
using Entities.Words;
using Repository.Account;
using Repository.Words;
using Services.Helpers;
using Services.Revenue;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Entities._Enum;

namespace Services.Words
{
    public class WordsServices
    {
        private readonly WordsRepository _wordsRepository;
        /// <summary>
        /// Used only by FetchOrder, to read the buyer's username and email.
        /// </summary>
        private readonly AccountRepository _accountRepository;
        /// <summary>
        /// Used only by FetchOrder, to price an order from its word count and weekly-order count.
        /// </summary>
        private readonly WordsRevenueServices _wordsRevenueServices;

        /// <summary>
        /// Builds its own repository and revenue service instances with parameterless constructors,
        /// so callers cannot supply other ones; every method of the class works through these three
        /// objects.
        /// </summary>
        public WordsServices()
        {
            _wordsRepository = new WordsRepository();
            _accountRepository = new AccountRepository();
            _wordsRevenueServices = new WordsRevenueServices();
        }

        public async Task<bool> HasAuthorization(int idCompany, int idUser)
            => await _wordsRepository.HasAuthorization(idCompany, idUser);

        public async Task<IEnumerable<Buyer>> FetchBuyers(int idCompany)
            => await _wordsRepository.FetchBuyers(idCompany);

        public async Task<Buyer> EditBuyer(Buyer buyer)
            => await _wordsRepository.EditBuyer(buyer);

        public async Task<bool> VerifyBuyer(User user)
            => await _wordsRepository.VerifyBuyer(user);

        public async Task<bool> NewBuyer(User user)
            => await _wordsRepository.NewBuyer(user);

        /// <summary>
        /// Writes a new order as a chain of inserts: the order row, then its permissions, then stop
        /// words, words and weekly orders, each of the last three only when its list is non-empty.
        /// Each step runs only if all earlier ones returned true, and the first false is returned;
        /// rows already inserted stay in place, and removing them is left to the separate
        /// RollBackNewOrder call. Example: with two rejected words, no words and no weeks, the
        /// calls are InsertOrder, InsertPermission and InsertStopWord, and the result is that of
        /// InsertStopWord.
        /// </summary>
        public async Task<bool> NewOrder(WordsNewOrder wordsNewOrder)
        {
            bool result = true;
            result = await _wordsRepository.InsertOrder(wordsNewOrder);
            if (result)
            {
                result = await _wordsRepository.InsertPermission(wordsNewOrder);
                // WordsRejectedList and WordsList are arrays whose Length is read directly, so
                // they must be non-null here.
                if (result && wordsNewOrder.WordsRejectedList.Length > 0)
                    result = await _wordsRepository.InsertStopWord(wordsNewOrder);
                if (result && wordsNewOrder.WordsList.Length > 0)
                    result = await _wordsRepository.InsertWord(wordsNewOrder);
                // This step tests WeeksList with Count(), not WeeklyOrderList; an empty sequence
                // skips InsertWeeklyOrder.
                if (result && wordsNewOrder.WeeksList.Count() > 0)
                    result = await _wordsRepository.InsertWeeklyOrder(wordsNewOrder);
            }
            return result;
        }

        public async Task<bool> UpdatePermissions(WordsNewOrder wordsNewOrder)
            => await _wordsRepository.UpdatePermission(wordsNewOrder);

        /// <summary>
        /// Updates the order row, then adds stop words and words when their arrays are non-empty.
        /// Unlike NewOrder and UpdateCompletelyOrder, it changes neither permissions nor weekly
        /// orders. The inner result checks repeat the outer one, so the chain still ends at the
        /// first false.
        /// </summary>
        public async Task<bool> UpdateOrder(WordsNewOrder wordsNewOrder)
        {
            bool result = true;
            result = await _wordsRepository.UpdateOrder(wordsNewOrder);
            if (result)
            {
                if (result && wordsNewOrder.WordsRejectedList.Length > 0)
                    result = await _wordsRepository.InsertStopWord(wordsNewOrder);
                if (result && wordsNewOrder.WordsList.Length > 0)
                    result = await _wordsRepository.InsertWord(wordsNewOrder);
            }
            return result;
        }

        /// <summary>
        /// Chooses the base update by whether WeeklyOrderList has entries: UpdateCompletelyOrder
        /// when it does, UpdateCompletelyOrderOnlyWeekly when it is empty. After a successful base
        /// update, the steps run in this order: stop words, words, permissions, then
        /// UpdateNewWeeklyOrder and UpdateReprocessWeeklyOrder. Each step needs every earlier one
        /// to have returned true.
        /// </summary>
        public async Task<bool> UpdateCompletelyOrder(WordsNewOrder wordsNewOrder)
        {
            bool result = true;
            if (wordsNewOrder.WeeklyOrderList.Count() > 0)
                result = await _wordsRepository.UpdateCompletelyOrder(wordsNewOrder);
            else
                result = await _wordsRepository.UpdateCompletelyOrderOnlyWeekly(wordsNewOrder);

            if (result)
            {
                if (result && wordsNewOrder.WordsRejectedList.Length > 0)
                    result = await _wordsRepository.InsertStopWord(wordsNewOrder);
                if (result && wordsNewOrder.WordsList.Length > 0)
                    result = await _wordsRepository.InsertWord(wordsNewOrder);
                // Permissions are updated only if the stop-word and word inserts succeeded.
                if (result)
                    result = await _wordsRepository.UpdatePermission(wordsNewOrder);
                // The same WeeklyOrderList test as the base update decides whether the weekly
                // steps run at all, so an order with no weekly entries ends after the permission
                // update.
                if (result && wordsNewOrder.WeeklyOrderList.Count() > 0)
                {
                    result = await _wordsRepository.UpdateNewWeeklyOrder(wordsNewOrder);
                    // The reprocess update runs only if UpdateNewWeeklyOrder succeeded.
                    if (result)
                        result = await _wordsRepository.UpdateReprocessWeeklyOrder(wordsNewOrder);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a WordsNewOrder whose Confirmation field carries a user-facing Portuguese
        /// message in every outcome, so callers read the result from that text rather than from a
        /// flag. A failed CheckConfirmationOrder yields an otherwise empty order carrying the
        /// invalid-link message.
        /// </summary>
        public async Task<WordsNewOrder> ConfirmationOrder(int idUser, string idConfirmation)
        {
            WordsNewOrder order = new WordsNewOrder();

            if (!await _wordsRepository.CheckConfirmationOrder(idUser, idConfirmation))
            {
                order.Confirmation = "Link inválido ou já confirmado!";
                return order;
            }

            // The order id is the part of idConfirmation before its first '*'. For "abc*xyz",
            // IndexOf gives 3 and Substring(0, 3) gives "abc". A value without '*' makes IndexOf
            // return -1, and Substring then throws.
            order = await FetchOrder(idUser, idConfirmation.Substring(0, idConfirmation.IndexOf('*')));

            // Confirmation is keyed on the IdOrder that FetchOrder parsed into a Guid, turned back
            // into text.
            if (await _wordsRepository.ConfirmationOrder(order.IdOrder.ToString()))
            {
                order.Confirmation = "Confirmação de compra efetuada com sucesso!";
                return order;
            }
            else
            {
                order.Confirmation = "Ocorreu um erro ao processar esse link. Tente novamente mais tarde!";
                return order;
            }
        }

        /// <summary>
        /// Assembles the full order view: buyer name and email from the account repository, order
        /// header and lists from the words repository, and two prices from WordsRevenueServices.
        /// Any exception in this sequence is caught, and the method returns null instead of a
        /// partly filled object. This covers Guid.Parse on a non-GUID idOrder and a null order
        /// reaching order.IsWeekly.
        /// </summary>
        public async Task<WordsNewOrder> FetchOrder(int idUser, string idOrder)
        {
            WordsNewOrder wordsNewOrder = new WordsNewOrder();
            try
            {
                var buyer = await _accountRepository.FetchUser(idUser);
                var order = await _wordsRepository.FetchOrder(idOrder);
                // lastUpdate is read once and passed to both word-list queries, so the rejected
                // and accepted lists are filtered by the same value.
                var lastUpdate = await _wordsRepository.LastUpdateWordsAndStopWords(idOrder);

                wordsNewOrder.IdOrder = Guid.Parse(idOrder);
                wordsNewOrder.Title = order?.Description;
                wordsNewOrder.LastUpdate = order?.LastUpdate;
                wordsNewOrder.IsWeekly = order.IsWeekly;
                wordsNewOrder.Buyer = buyer.Username;
                wordsNewOrder.Email = buyer.Email;
                wordsNewOrder.UsersList = await _wordsRepository.UsersList(idOrder);
                wordsNewOrder.WordsRejectedList = await _wordsRepository.WordsRejectedList(idOrder, lastUpdate);
                wordsNewOrder.WordsList = await _wordsRepository.WordsList(idOrder, lastUpdate);
                // WeeksList comes from the repository's order-independent WeekList, while
                // WeeklyOrderList below holds this order's own weekly entries.
                wordsNewOrder.WeeksList = _wordsRepository.WeekList();
                wordsNewOrder.WeeklyOrderList = await _wordsRepository.WeeklyOrderList(idOrder);
                // Amount depends on the word count and the weekly-order count, and AmountWeek on
                // the word count alone, so both must be computed after WordsList and
                // WeeklyOrderList are filled.
                wordsNewOrder.Amount = await _wordsRevenueServices.GetAmount(wordsNewOrder.WordsList.Length, wordsNewOrder.WeeklyOrderList.Count());
                wordsNewOrder.AmountWeek = await _wordsRevenueServices.GetAmountWeek(wordsNewOrder.WordsList.Length);

                return wordsNewOrder;
            }
            catch
            { return null; }
        }

        /// <summary>
        /// Cancellation goes ahead only when CanCancelProcessOrder and then CancelPurchaseOrder
        /// both return true; either false returns false at once. The four cleanup calls after that
        /// ignore their results, so once the purchase is cancelled the method returns true whatever
        /// those steps report.
        /// </summary>
        public async Task<bool> CancelProcessOrder(string idOrder)
        {
            var result = await _wordsRepository.CanCancelProcessOrder(idOrder);
            if (!result) return false;

            result = await _wordsRepository.CancelPurchaseOrder(idOrder);
            if (!result) return false;

            await _wordsRepository.CancelProcessWeeklyOrder(idOrder);
            await _wordsRepository.CancelProcessOrder(idOrder);

            // The last-update value is read after the weekly and process cancellations and passed
            // to both the stop-word and word cancellations, so they receive the same value.
            var lastUpdate = await _wordsRepository.LastUpdateWordsAndStopWords(idOrder);
            await _wordsRepository.CancelProcessStopWord(idOrder, lastUpdate);
            await _wordsRepository.CancelProcessWord(idOrder, lastUpdate);

            return result;
        }

        public async Task<bool> CancelOrder(string idOrder)
            => await _wordsRepository.CancelOrder(idOrder);

        /// <summary>
        /// Runs synchronously and returns nothing, so the caller gets no success signal from the
        /// rollback.
        /// </summary>
        public void RollBackNewOrder(Guid idOrder)
            => _wordsRepository.RollBackNewOrder(idOrder);

        public async Task<IEnumerable<dynamic>> OrderListAntigo(int idBuyer)
        {
            if (idBuyer == null)
                return null;

            return await _wordsRepository.OrderListAntigo(idBuyer);
        }

        /// <summary>
        /// A null idOrder returns null without a repository call.
        /// </summary>
        public async Task<IEnumerable<dynamic>> WeeklyOrderListAntigo(string idOrder)
        {
            if (idOrder == null)
                return null;

            return await _wordsRepository.WeeklyOrderListAntigo(idOrder);
        }

        /// <summary>
        /// Sets each order's Status text from its flags in a fixed precedence. A cancelled order is
        /// "Encerrada" whatever its other flags. Otherwise an unconfirmed order awaits purchase
        /// confirmation, and one whose RunLastUpdate is false shows "Alteração". Only the remaining
        /// orders cost one more query, GetLastWeeklyOrder, each. Example: Cancel false,
        /// Confirmation true and RunLastUpdate true, with a weekly order found, give the
        /// last-processing text built from that order's End.
        /// </summary>
        public async Task<IEnumerable<WordsOrder>> OrderList(int idBuyer)
        {
            if (idBuyer == null)
                return null;

            var itens = await _wordsRepository.OrderList(idBuyer);

            foreach (var item in itens)
            {
                if (item.Cancel)
                    item.Status = "Encerrada";
                else
                {
                    if (!item.Confirmation)
                        item.Status = "Aguardando confirmação de compra";
                    else if (!item.RunLastUpdate)
                        item.Status = "Alteração";
                    else
                    {
                        var weekly = await _wordsRepository.GetLastWeeklyOrder(item.IdOrder);
                        // With no weekly order yet, the order shows as still processing. Otherwise
                        // End is formatted day-first with a 24-hour clock as dd/MM/yyyy HH:mm:ss.
                        if (weekly == null)
                            item.Status = "Em Processamento";
                        else
                            item.Status = "Último processamento às " + weekly.End.ToString("dd/MM/yyyy HH:mm:ss");
                    }
                }
            }

            return itens;
        }

        public async Task<float> GetLastUbc()
            => await _wordsRepository.GetLastUbc();

        public async Task<float> GetPrice()
            => await _wordsRepository.GetWordPrice();

        /// <summary>
        /// Returns the repository's periods unchanged; the overload below merges them with one
        /// order's weekly records.
        /// </summary>
        public IEnumerable<Period> WeekList()
            => _wordsRepository.WeekList();

        /// <summary>
        /// Returns one WeeklyOrder per repository period, in the same order, or null for a null or
        /// empty idOrder. Periods match stored weekly orders by the calendar date of both start and
        /// end, ignoring time of day. The first match wins, and a period with no match gets null
        /// ids and times and false flags.
        /// </summary>
        public async Task<IEnumerable<WeeklyOrder>> WeekList(string idOrder)
        {

            if (string.IsNullOrEmpty(idOrder)) return null;

            var weekList = _wordsRepository.WeekList();
            var weeklyOrders = await _wordsRepository.GetWeeklyOrders(idOrder);
            var result = new List<WeeklyOrder>();

            foreach (var item in weekList)
            {
                // Example: a stored weekly order whose start and end fall on the same two days as
                // the period matches even at other times of day, while one whose end falls a day
                // later does not.
                var weekly = weeklyOrders.Where(x => x.StartPeriod.Date == item.Start.Date && x.EndPeriod.Date == item.End.Date).FirstOrDefault();
                result.Add(new WeeklyOrder
                {
                    IdWeek = item.Week,
                    StartPeriod = item.Start,
                    EndPeriod = item.End,
                    IdWeeklyOrder = weekly?.IdWeeklyOrder,
                    Executed = weekly != null ? weekly.Executed : false,
                    RunReprocess = weekly != null ? weekly.RunReprocess : false,
                    RunStartDateTime = weekly?.RunStartDateTime
                });
            }

            return result;
        }

        public async Task<PeriodRevenue> GetPeriod()
            => await _wordsRepository.GetPeriod();

        public async Task<IEnumerable<dynamic>> DeviceList()
            => await _wordsRepository.DeviceList();

        public async Task<IEnumerable<dynamic>> CountryList()
            => await _wordsRepository.CountryList();

        public async Task<IEnumerable<dynamic>> StateList()
            => await _wordsRepository.StateList();

        public async Task<IEnumerable<dynamic>> CityList(string city)
            => await _wordsRepository.CityList(city);

        public async Task<IEnumerable<dynamic>> OrderDashboardList(int idRequester)
        {
            if (idRequester == null)
                return null;

            return await _wordsRepository.OrderDashboardList(idRequester);
        }

        public async Task<IEnumerable<dynamic>> PurchaseByBuyer(FilterPurchase filter)
        {
            if (filter.IdBuyer == null)
                return null;

            return await _wordsRepository.PurchaseByBuyer(filter);
        }

        public async Task<IEnumerable<dynamic>> PurchaseByCompany(FilterPurchase filter)
        {
            if (filter.IdCompany == null)
                return null;

            return await _wordsRepository.PurchaseByCompany(filter);
        }

        /// <summary>
        /// Returns data only when the filter's IdCompany equals the one CompanyEnum member checked
        /// here; any other company, or none, gets null without a query.
        /// </summary>
        public async Task<IEnumerable<dynamic>> PurchaseConsolidateByCompany(FilterPurchase filter)
        {
            if (filter.IdCompany == null || filter.IdCompany != (int)CompanyEnum.DaldeTor)
                return null;
            return await _wordsRepository.PurchaseConsolidateByCompany(filter);
        }

        public async Task<IEnumerable<dynamic>> WeeklyOrderList(string idOrder)
        {
            if (idOrder == null)
                return null;

            return await _wordsRepository.WeeklyOrderList(idOrder);
        }

        public async Task<IEnumerable<GrandTotal>> GrandTotal(WordsFilter wordsFilter)
            => await _wordsRepository.GrandTotal(wordsFilter);

        /// <summary>
        /// A null filter yields null without a repository call; WordCloud and WebsiteList use the
        /// same guard, while GrandTotal passes its filter on unchecked.
        /// </summary>
        public async Task<IEnumerable<WordList>> WordList(WordsFilter wordsFilter)
        {
            if (wordsFilter == null) return null;

            return await _wordsRepository.WordList(wordsFilter);
        }

        public async Task<IEnumerable<WordCloudList>> WordCloud(WordsFilter wordsFilter)
        {
            if (wordsFilter == null) return null;

            return await _wordsRepository.WordCloud(wordsFilter);
        }

        public async Task<IEnumerable<Websites>> WebsiteList(WordsFilter wordsFilter)
        {
            if (wordsFilter == null) return null;

            return await _wordsRepository.WebsiteList(wordsFilter);
        }

        /// <summary>
        /// Splits the repository's map rows into one MapModel per device type, and builds the All
        /// map from the whole row list. The returned list always holds six maps in the fixed order
        /// All, Desktop, Smartphone, Tablet, Others, Suspicious, even when some receive no rows.
        /// </summary>
        public async Task<List<MapModel>> HeatMap(WordsFilter wordsFilter)
        {
            var mapDbList = await _wordsRepository.HeatMap(wordsFilter);

            var allMap = new MapModel(DevicesType.All);
            var desktopMap = new MapModel(DevicesType.Desktop);
            var smartphoneMap = new MapModel(DevicesType.Smartphone);
            var tabletMap = new MapModel(DevicesType.Tablet);
            var othersMap = new MapModel(DevicesType.Others);
            var suspiciousMap = new MapModel(DevicesType.Suspicious);

            foreach (var item in mapDbList)
            {
                // Each row goes into exactly one device map, chosen by comparing IdDeviceType with
                // the GetHashCode of each DevicesType member. A row matching none of Desktop,
                // Smartphone, Tablet or Others goes to the Suspicious map, so no row is dropped.
                if (item.IdDeviceType == DevicesType.Desktop.GetHashCode())
                    await MapHelper.AddDevicesMetricMap(desktopMap, item);
                else if (item.IdDeviceType == DevicesType.Smartphone.GetHashCode())
                    await MapHelper.AddDevicesMetricMap(smartphoneMap, item);
                else if (item.IdDeviceType == DevicesType.Tablet.GetHashCode())
                    await MapHelper.AddDevicesMetricMap(tabletMap, item);
                else if (item.IdDeviceType == DevicesType.Others.GetHashCode())
                    await MapHelper.AddDevicesMetricMap(othersMap, item);
                else
                    await MapHelper.AddDevicesMetricMap(suspiciousMap, item);
            }

            // AddAllMetricMap receives the full row list rather than the per-device maps, so the
            // All map reflects every row regardless of device.
            await MapHelper.AddAllMetricMap(allMap, mapDbList);

            return new List<MapModel>() { allMap, desktopMap, smartphoneMap, tabletMap, othersMap, suspiciousMap };
        }

        /// <summary>
        /// Builds twelve charts from one DayParts query: page impressions, unique browsers and
        /// sessions, each for weekdays and weekends, as counts and as percentages. The list comes
        /// in four blocks of three: weekday counts, weekend counts, weekday percentages and weekend
        /// percentages. Each block is ordered page impressions, unique browsers, sessions, and a
        /// caller reading charts by position depends on this layout.
        /// </summary>
        public async Task<IEnumerable<ChartModel>> DayParts(WordsFilter wordsFilter)
        {
            var dayPartsList = await _wordsRepository.DayParts(wordsFilter);
            var listDaypart = DayPartsHelper.GetDayPartsList(dayPartsList);

            // Labels and every series are projected from the same listDaypart in the same order,
            // so the i-th label lines up with the i-th value of each series.
            var labels = listDaypart.Select(x => x.Hour.ToString()).ToList();
            var queryPvWeek = listDaypart.Select(x => x.WeekList.PageViews).ToList();
            var queryPvWeekend = listDaypart.Select(x => x.WeekendList.PageViews).ToList();
            var querySsWeek = listDaypart.Select(x => x.WeekList.Sessions).ToList();
            var querySsWeekend = listDaypart.Select(x => x.WeekendList.Sessions).ToList();

            // The same weekday or weekend series feeds both the count chart and the percentage
            // chart. Only the last argument selects percentage mode, and the second argument is
            // the chart's id.
            var listDaypartLineChartPvDesktop = DayPartsHelper.GetDaypartChart("Page Impressions", "dayPartPvChart", labels, queryPvWeek, false);
            var listDaypartLineChartPvDesktopWeekend = DayPartsHelper.GetDaypartChart("Page Impressions", "dayPartPvWeekendChart", labels, queryPvWeekend, false);
            var listDaypartLineChartPvDesktopPercent = DayPartsHelper.GetDaypartChart("Page Impressions", "dayPartPvPercentChart", labels, queryPvWeek, true);
            var listDaypartLineChartPvDesktopPercentWeekend = DayPartsHelper.GetDaypartChart("Page Impressions", "dayPartPvPercentWeekendChart", labels, queryPvWeekend, true);

            var listDaypartLineChartSsDesktop = DayPartsHelper.GetDaypartChart("Sessions", "dayPartSsChart", labels, querySsWeek, false);
            var listDaypartLineChartSsDesktopWeekend = DayPartsHelper.GetDaypartChart("Sessions", "dayPartSsWeekendChart", labels, querySsWeekend, false);
            var listDaypartLineChartSsDesktopPercent = DayPartsHelper.GetDaypartChart("Sessions", "dayPartSsPercentChart", labels, querySsWeek, true);
            var listDaypartLineChartSsDesktopPercentWeekend = DayPartsHelper.GetDaypartChart("Sessions", "dayPartSsPercentWeekendChart", labels, querySsWeekend, true);

            var queryUbWeek = listDaypart.Select(x => x.WeekList.UniqueBrowsers).ToList();
            var queryUbWeekend = listDaypart.Select(x => x.WeekendList.UniqueBrowsers).ToList();
            // queryUbOthers is computed from the raw dayPartsList rather than from listDaypart,
            // and is shared by all four unique-browser charts.
            var queryUbOthers = DayPartsHelper.GetUniqueBrowserDevices(dayPartsList);


            var listDaypartLineChartUbDevice = DayPartsHelper.GetUniqueBrowserChart("Unique Browsers", "dayPartUbChart", labels, queryUbWeek, queryUbOthers, false);
            var listDaypartLineChartUbDeviceWeekend = DayPartsHelper.GetUniqueBrowserChart("Unique Browsers", "dayPartUbWeekendChart", labels, queryUbWeekend, queryUbOthers, false);
            // Unique-browser percentage charts are not built from the raw series.
            // GetUniqueBrowserMedia first transforms it, with true for the weekday series and
            // false for the weekend series, and its result becomes the chart data.
            var listDaypartLineChartUbDevicePercent = DayPartsHelper.GetUniqueBrowserMedia(queryUbWeek, true);
            var listDaypartLineChartUbDeviceChartPercent = DayPartsHelper.GetUniqueBrowserChart("Unique Browsers", "dayPartUbPercentChart", labels, listDaypartLineChartUbDevicePercent, queryUbOthers, true);
            var listDaypartLineChartUbDeviceWeekendPercent = DayPartsHelper.GetUniqueBrowserMedia(queryUbWeekend, false);
            var listDaypartLineChartUbDeviceWeekendChartPercent = DayPartsHelper.GetUniqueBrowserChart("Unique Browsers", "dayPartUbPercentWeekendChart", labels, listDaypartLineChartUbDeviceWeekendPercent, queryUbOthers, true);

            List<ChartModel> list = new List<ChartModel>();

            list.AddRange(new List<ChartModel>()
            {
                listDaypartLineChartPvDesktop,
                listDaypartLineChartUbDevice,
                listDaypartLineChartSsDesktop,

                listDaypartLineChartPvDesktopWeekend,
                listDaypartLineChartUbDeviceWeekend,
                listDaypartLineChartSsDesktopWeekend,

                listDaypartLineChartPvDesktopPercent,
                listDaypartLineChartUbDeviceChartPercent,
                listDaypartLineChartSsDesktopPercent,

                listDaypartLineChartPvDesktopPercentWeekend,
                listDaypartLineChartUbDeviceWeekendChartPercent,
                listDaypartLineChartSsDesktopPercentWeekend
            });

            return list;
        }

        /// <summary>
        /// Builds one metrics chart from the daily rows, labelling each by DateTag in month-first
        /// MM/dd/yyyy form, unlike the day-first status text in OrderList. Labels follow the row
        /// order the repository returns.
        /// </summary>
        public async Task<ChartModel> DailyList(WordsFilter wordsFilter)
        {
            var queryDaily = await _wordsRepository.DailyList(wordsFilter);

            var labels = queryDaily.Select(x => x.DateTag.ToString("MM/dd/yyyy")).ToList();

            var legendMetricChart = DailyHelper.GetMetricsChart("Métricas", "dailyMetrics", labels, queryDaily);
            return legendMetricChart;
        }

        public async Task<IEnumerable<UrlList>> UrlList(WordsFilter wordsFilter)
            => await _wordsRepository.UrlList(wordsFilter);

        /// <summary>
        /// Returns the same daily rows as DailyList without shaping them into a chart, for callers
        /// that need the raw values.
        /// </summary>
        public async Task<IEnumerable<DailyModel>> DailyListExport(WordsFilter wordsFilter)
            => await _wordsRepository.DailyList(wordsFilter);

        /// <summary>
        /// Reuses the DayParts query and the GetDayPartsList grouping, then turns the grouped list
        /// into Excel rows instead of charts.
        /// </summary>
        public async Task<List<DaypartsExcel>> DayPartsExport(WordsFilter wordsFilter)
        {
            var dayPartsList = await _wordsRepository.DayParts(wordsFilter);

            var listDaypart = DayPartsHelper.GetDayPartsList(dayPartsList);

            return DayPartsHelper.GetDaypartsExcel(listDaypart.ToList());
        }

        /// <summary>
        /// Produces heat-map export rows at one geographic level. The filter flags are tested in
        /// the order IsWorld, IsDma, IsCountry, with city-level rows as the fallback. Rows with a
        /// null or empty Key are dropped first. The element type of the returned list depends on
        /// the branch taken, which is why the return type is the non-generic IList.
        /// </summary>
        public async Task<IList> HeatMapExport(WordsFilter wordsFilter)
        {
            var mapDbList = (await _wordsRepository.HeatMap(wordsFilter)).Where(x => !String.IsNullOrEmpty(x.Key)).ToList();

            // The world level needs no admin-area lookup: Key is taken as the country code and
            // upper-cased. The admin-area query below runs only for the other levels.
            if (wordsFilter.WordsHeatMapFilter.IsWorld)
            {
                var result = new List<MapExcelCountry>();
                foreach (var item in mapDbList)
                    result.Add(new MapExcelCountry { Country = item.Key.ToUpper(), Device = item.Device, PageViews = item.PageViews, UniqueBrowsers = item.UniqueBrowsers, Sessions = item.Sessions });
                return result;
            }

            var mapAdminAreaList = await _wordsRepository.HeatMapAdminAreaLevel(wordsFilter);

            if (wordsFilter.WordsHeatMapFilter.IsDma)
            {
                var resultDma = new List<MapExcelDMA>();

                foreach (var item in mapDbList)
                {
                    // Keys match IdAdminAreaLevel3 case-insensitively by lower-casing both sides,
                    // with null-conditional access on each. Rows with no matching area are left
                    // out, so the export can have fewer rows than the map query.
                    var adminAreaLevel = mapAdminAreaList.FirstOrDefault(x => x.IdAdminAreaLevel3?.ToLower() == item.Key?.ToLower());
                    if (adminAreaLevel != null)
                        resultDma.Add(new MapExcelDMA
                        {
                            Country = adminAreaLevel.CountryShortName.ToUpper(),
                            IdAdminAreaLevel3 = adminAreaLevel.IdAdminAreaLevel3.ToUpper(),
                            Device = item.Device,
                            PageViews = item.PageViews,
                            UniqueBrowsers = item.UniqueBrowsers,
                            Sessions = item.Sessions
                        });
                }
                return resultDma;
            }
            else if (wordsFilter.WordsHeatMapFilter.IsCountry)
            {
                var resultState = new List<MapExcelState>();

                foreach (var item in mapDbList)
                {
                    // The state level matches Key against IdAdminAreaLevel1 in the same
                    // lower-cased way and also drops rows without a matching area.
                    var adminAreaLevel = mapAdminAreaList.FirstOrDefault(x => x.IdAdminAreaLevel1.ToLower() == item.Key.ToLower());
                    if (adminAreaLevel != null)
                        resultState.Add(new MapExcelState
                        {
                            Country = adminAreaLevel.CountryShortName.ToUpper(),
                            AdminAreaLevel1ShortName = adminAreaLevel.AdminAreaLevel1ShortName.ToUpper(),
                            AdminAreaLevel1LongName = adminAreaLevel.AdminAreaLevel1LongName,
                            Device = item.Device,
                            PageViews = item.PageViews,
                            UniqueBrowsers = item.UniqueBrowsers,
                            Sessions = item.Sessions
                        });
                }
                return resultState;
            }
            else
            {
                var resultCity = new List<MapExcelCity>();

                foreach (var item in mapDbList)
                {
                    // The city level matches Key against IdAdminAreaLevel2, and each row carries
                    // the country, the state's short and long names, and the level-2 long name.
                    var adminAreaLevel = mapAdminAreaList.FirstOrDefault(x => x.IdAdminAreaLevel2.ToLower() == item.Key.ToLower());
                    if (adminAreaLevel != null)
                        resultCity.Add(new MapExcelCity
                        {
                            Country = adminAreaLevel.CountryShortName.ToUpper(),
                            AdminAreaLevel1ShortName = adminAreaLevel.AdminAreaLevel1ShortName.ToUpper(),
                            AdminAreaLevel1LongName = adminAreaLevel.AdminAreaLevel1LongName,
                            AdminAreaLevel2LongName = adminAreaLevel.AdminAreaLevel2LongName,
                            Device = item.Device,
                            PageViews = item.PageViews,
                            UniqueBrowsers = item.UniqueBrowsers,
                            Sessions = item.Sessions
                        });
                }
                return resultCity;
            }

        }
    }
}
