/*
 * Builds monthly audit revenue figures for companies and their websites, mostly by combining the
 * results of Repository.Common.RevenueCommon, and stores or edits revenue and bonus rows.
 * GetRevenue first asks RevenueCommon for existing company revenue for the period and platform.
 * Only when there is none does it calculate each company's figures from page-view ranges, vehicle
 * values, man-hour values and bonuses. CreateListCompanies writes such rows to
 * company_revenue_website, and GetWebsitesRevenue spreads one company's figures over its websites.
 * The remaining methods read platforms and companies and add or change company_bonus rows, each on
 * its own connection named REVENUE, WEB or QUAVOMEX.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Threading.Tasks;
using Entities.Revenue;
using Entities._Shared;
using Dapper;
using System.Data.OleDb;


namespace Repository.Revenue
{
    public class WebsitesRevenueRepository
    {
        /// <summary>
        /// Contains no await, so it completes synchronously. The range starts at a fixed first
        /// month and year and ends with the month after today.
        /// </summary>
        public async Task<PeriodRevenue> GetPeriod()
        {
            // Example: if today is in December, AddMonths(1) moves into January, so ultimoMes is 1
            // and ultimoAno is the next year. Month and year stay consistent because both come
            // from the same DateTime.
            DateTime futureDate = DateTime.Today.AddMonths(1);

            var periodRevenue = new PeriodRevenue
            {
                primeiroMes = 1,
                primeiroAno = 2015,
                ultimoMes = futureDate.Month,
                ultimoAno = futureDate.Year
            };

            return periodRevenue;
        }

        /// <summary>
        /// Inserts one company_revenue_website row per model on a single connection. It returns
        /// "OK" after all of them, or the message of the first exception, which stops the loop.
        /// Rows inserted before that exception stay, as no transaction is used. An empty list
        /// inserts nothing and returns "OK".
        /// </summary>
        public async Task<string> CreateListCompanies(IEnumerable<CompanyRevenueWebsite> listCompanies)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("REVENUE"))
            {
                foreach (var model in listCompanies)
                {
                    // The nullable Increase keeps three states: true becomes 1, false becomes 0,
                    // and null stays null so the increase column receives NULL.
                    int? increase = null;
                    if (model.Increase == true)
                    {
                        increase = 1;
                    }
                    if (model.Increase == false)
                    {
                        increase = 0;
                    }


                    // Unlike increase, a null NewWebsite is stored as 0, the same as false.
                    int newWebsite = model.NewWebsite == true ? 1 : 0;

                    string sql = @"INSERT INTO [revenue].[dbo].[company_revenue_website]
                                       ([idCompany]
                                       ,[periodRevenue]
                                       ,[periodAuditService]
                                       ,[periodWebsiteBilled]
                                       ,[periodRangeChanged]
                                       ,[qttWebsites]
                                       ,[rangePageViews]
                                       ,[rangePageViewsBilled]
                                       ,[pageViews]
                                       ,[valuePageViews]
                                       ,[valuePageViewsBilled]
                                       ,[valueVehicle]
                                       ,[valueManHour]
                                       ,[valueTotal]
                                       ,[valueTotalBilled]
                                       ,[increase]
                                       ,[bonus]
                                       ,[newWebsite])
                                 VALUES
                                       (@IdCompany
                                       ,@PeriodRevenue
                                       ,@PeriodAuditService
                                       ,@PeriodWebsiteBilled
                                       ,@PeriodRangeChanged
                                       ,@QttWebsites
                                       ,@RangePageViews
                                       ,@RangePageViewsBilled
                                       ,@pageViews
                                       ,@ValuePageViews
                                       ,@ValuePageViewsBilled
                                       ,@ValueVehicle
                                       ,@ValueManHour
                                       ,@ValueTotal
                                       ,@ValueTotalBilled
                                       ,@increase
                                       ,@Bonus
                                       ,@newWebsite)";

                    try
                    {
                        // Bonus falls back to an empty string, so a null Bonus is never written as
                        // NULL. The other values go through unchanged, matched to the SQL
                        // parameters by name.
                        await connection.ExecuteAsync(sql, new
                        {
                            model.IdCompany,
                            model.PeriodRevenue,
                            model.PeriodAuditService,
                            model.PeriodWebsiteBilled,
                            model.PeriodRangeChanged,
                            model.QttWebsites,
                            model.RangePageViews,
                            model.RangePageViewsBilled,
                            model.pageViews,
                            model.ValuePageViews,
                            model.ValuePageViewsBilled,
                            model.ValueVehicle,
                            model.ValueManHour,
                            model.ValueTotal,
                            model.ValueTotalBilled,
                            increase,
                            Bonus = model.Bonus ?? string.Empty,
                            newWebsite
                        }, commandType: CommandType.Text);
                    }
                    catch (Exception ex)
                    {
                        return ex.Message;
                    }
                }
            }

            return "OK";
        }

        /// <summary>
        /// Returns either stored figures or freshly calculated ones for filter.Period and
        /// filter.IdPlataform, never a mix. NotBilled starts true and turns false as soon as one
        /// stored row is found, so it tells the caller which path produced the list.
        /// </summary>
        public async Task<Entities.Revenue.Revenue> GetRevenue(FilterRevenue filter)
        {
            var revenue = new Entities.Revenue.Revenue();
            revenue.NotBilled = true;

            // Company names are looked up from this list only on the stored-data path, and a
            // company missing from it gets a null Company. The calculation path takes names from
            // item.Name instead.
            var listCompanyPeriod = await GetCompanies();
            var listCompanyRevenueWebsite = Repository.Common.RevenueCommon.GetCompanyRevenue(filter.Period, filter.IdPlataform);

            // When any stored row exists, the list is built from those rows alone and the method
            // returns before the calculation region runs.
            if (listCompanyRevenueWebsite.Any())
            {
                foreach (var companyRevenue in listCompanyRevenueWebsite)
                {
                    // Previous revenue is fetched once per stored row and only feeds
                    // PreviousIncrease here. The stored values themselves are copied unchanged.
                    var previousRevenue = Repository.Common.RevenueCommon.GetPreviousCompanyRevenue(companyRevenue.PeriodRevenue, companyRevenue.IdCompany);

                    revenue.NotBilled = false;

                    var c = new CalcCompanyRevenue()
                    {
                        NewWebsite = companyRevenue.NewWebsite,
                        IdInstitute = companyRevenue.IdInstitute,
                        IdCompany = companyRevenue.IdCompany,
                        Company = listCompanyPeriod.Where(x => x.IdCompany == companyRevenue.IdCompany).FirstOrDefault()?.company,
                        PeriodRevenue = companyRevenue.PeriodRevenue,
                        PeriodAuditService = companyRevenue.PeriodAuditService,
                        PeriodWebsiteBilled = companyRevenue.PeriodWebsiteBilled,
                        PeriodRangeChanged = companyRevenue.PeriodRangeChanged,
                        QttWebsites = companyRevenue.QttWebsites,
                        RangePageViews = companyRevenue.RangePageViews,
                        RangePageViewsBilled = companyRevenue.RangePageViewsBilled,
                        pageViews = companyRevenue.pageViews,
                        ValuePageViews = companyRevenue.ValuePageViews,
                        ValuePageViewsBilled = companyRevenue.ValuePageViewsBilled,
                        ValueVehicle = companyRevenue.ValueVehicle,
                        ValueManHour = companyRevenue.ValueManHour,
                        ValueTotal = companyRevenue.ValueTotal,
                        ValueTotalBilled = companyRevenue.ValueTotalBilled,
                        PreviousIncrease = Repository.Common.RevenueCommon.GetPreviousIncrease(previousRevenue),
                        Increase = companyRevenue.Increase,
                        Bonus = companyRevenue.Bonus
                    };

                    // Called only after the object is filled, since it receives the whole object.
                    // Its result, together with NewWebsite and Bonus, picks the Css.
                    bool? stateIncrease = Repository.Common.RevenueCommon.GetStatusIncrease(c);

                    c.Css = Repository.Common.RevenueCommon.GetCss(c.NewWebsite, c.Bonus, stateIncrease);

                    revenue.ListCompanies.Add(c);
                };

                return revenue;
            }

            #region Calc
            // Calculation path: the unit value, page-view ranges, vehicle values and bonuses are
            // loaded once for the period and platform and reused for every company below.
            float vUpc = Repository.Common.RevenueCommon.GetValueUbc(filter.Period, true);
            var listRange = Repository.Common.RevenueCommon.GetListCompanyRangeMetric(filter.Period, filter.IdPlataform, true);
            var listVehicle = Repository.Common.RevenueCommon.GetListCompanyRangeVehicle(filter.Period, filter.IdPlataform, true);

            var listBonus = Repository.Common.RevenueCommon.GetListCompanyBonus(filter.Period, filter.IdPlataform);

            var listCompany = Repository.Common.RevenueCommon.GetListCompany(filter.Period, filter.IdPlataform);
            // Each company starts as a new website whose range changed on its LastDay. Both are
            // revised below once previous revenue is known.
            foreach (var item in listCompany)
            {
                var r = new CalcCompanyRevenue()
                {
                    NewWebsite = true,
                    PeriodRangeChanged = item.LastDay
                };

                var _range = Repository.Common.RevenueCommon.GetCompanyRangePageViewsByPageViews(item.pageViews, listRange);
                var previousRevenue = Repository.Common.RevenueCommon.GetPreviousCompanyRevenue(filter.Period, item.IdCompany);

                r.PreviousIncrease = Repository.Common.RevenueCommon.GetPreviousIncrease(previousRevenue);
                r.Increase = Repository.Common.RevenueCommon.GetIncrease(_range.Range, previousRevenue);
                r.PeriodRangeChanged = item.LastDay;
                r.RangePageViewsBilled = _range.Range;

                // The state is computed while NewWebsite is still true and RangePageViewsBilled
                // still holds the current range, so the overrides that follow do not affect it.
                bool? stateIncrease = Repository.Common.RevenueCommon.GetStatusIncrease(r);

                // A company with previous revenue is no longer new and keeps the range and change
                // date of the last previous entry, unless the increase state is non-null. In that
                // case the current range and LastDay are billed instead. Example: previous billed
                // range A and current range B give billed A when the state is null, and billed B
                // for any non-null state.
                if (previousRevenue.Count() > 0)
                {
                    r.NewWebsite = false;
                    r.PeriodRangeChanged = previousRevenue.LastOrDefault().PeriodRangeChanged;
                    r.RangePageViewsBilled = previousRevenue.LastOrDefault().RangePageViewsBilled;

                    if (stateIncrease != null)
                    {
                        r.PeriodRangeChanged = item.LastDay;
                        r.RangePageViewsBilled = _range.Range;
                    }
                }

                r.IdInstitute = item.IdInstitute;
                r.IdCompany = item.IdCompany;
                r.Company = item.Name;

                // PeriodRevenue is the first day of the filter month, and PeriodAuditService is
                // the first day of the month before it.
                r.PeriodRevenue = Repository.Common.RevenueCommon.GetFirstDayOfMonth(filter.Period);
                r.PeriodAuditService = Repository.Common.RevenueCommon.GetFirstDayOfMonth(filter.Period.AddMonths(-1));
                r.PeriodWebsiteBilled = item.LastDay;

                r.QttWebsites = item.QttWebsites;
                r.RangePageViews = _range.Range;
                r.pageViews = item.pageViews;

                // ValuePageViews prices the measured range and ValuePageViewsBilled prices the
                // billed range. The two differ only when the billed range was kept from previous
                // revenue. Man-hours also follow the billed range.
                r.ValuePageViews = Repository.Common.RevenueCommon.GetValuePageViews(_range.Range, vUpc, listRange);
                r.ValuePageViewsBilled = Repository.Common.RevenueCommon.GetValuePageViews(r.RangePageViewsBilled, vUpc, listRange);
                r.ValueVehicle = Repository.Common.RevenueCommon.GetValueVehicle(item.QttWebsites, vUpc, listVehicle);
                r.ValueManHour = Repository.Common.RevenueCommon.GetValueManHour(r.RangePageViewsBilled, item.QttWebsites, vUpc, listRange);
                // ValueTotal is the rounded sum of the three measured values. ValueTotalBilled
                // passes the billed sum through the company's bonus first and then rounds, so the
                // bonus affects only the billed total.
                r.ValueTotal = Repository.Common.RevenueCommon.GetRoundedValue(r.ValuePageViews + r.ValueVehicle + r.ValueManHour);
                r.ValueTotalBilled = Repository.Common.RevenueCommon.GetRoundedValue(
                    Repository.Common.RevenueCommon.GetCalcBonus(r.ValuePageViewsBilled + r.ValueVehicle + r.ValueManHour,
                    item.IdCompany, listBonus));
                r.Bonus = Repository.Common.RevenueCommon.GetBonus(item.IdCompany, listBonus);

                // Css is decided after Bonus is set, since Bonus is one of its inputs.
                r.Css = Repository.Common.RevenueCommon.GetCss(r.NewWebsite, r.Bonus, stateIncrease);

                revenue.ListCompanies.Add(r);
            }
            #endregion

            return revenue;
        }

        /// <summary>
        /// Spreads one company's figures over its websites for filter.Period. Rates, ranges,
        /// vehicle values and bonuses are loaded for a period two months later, while the websites
        /// and their page views come from filter.Period itself.
        /// </summary>
        public async Task<Entities.Revenue.RevenueWebsites> GetWebsitesRevenue(FilterRevenue filter)
        {
            // Example: a filter period in March gives the first day of May. Rolling into the next
            // year is handled by AddMonths.
            var companyPeriod = Repository.Common.RevenueCommon.GetFirstDayOfMonth(filter.Period.AddMonths(2));

            #region Calc
            float vUpcByFilterPeriod = Repository.Common.RevenueCommon.GetValueUbc(companyPeriod, true);
            var listRange = Repository.Common.RevenueCommon.GetListCompanyRangeMetric(companyPeriod, filter.IdPlataform, true);
            var listVehicle = Repository.Common.RevenueCommon.GetListCompanyRangeVehicle(companyPeriod, filter.IdPlataform, true);
            var listBonus = Repository.Common.RevenueCommon.GetListCompanyBonus(companyPeriod, filter.IdPlataform, filter.IdCompany);
            #endregion

            var revenue = new RevenueWebsites();
            var company = Repository.Common.RevenueCommon.GetCompanyWebsites(filter.IdCompany);

            var listWebsites = Repository.Common.RevenueCommon.GetWebsites(filter.Period, filter.IdCompany);
            #region Calcstring
            // The range and the page-view value come from the company's total page views over all
            // its websites, not from any single website.
            long totalPageViews = listWebsites.Sum(a => a.PageViews);
            var totalRange = Repository.Common.RevenueCommon.GetCompanyRangePageViewsByPageViews(totalPageViews, listRange);
            float valuePageView = Repository.Common.RevenueCommon.GetValuePageViews(totalRange.Range, vUpcByFilterPeriod, listRange);
            #endregion

            // Contact data is copied from the company record, and QttWebsites counts the websites
            // returned for the period.
            revenue.Company.Name = company.Name;
            revenue.Company.Address = company.Address;
            revenue.Company.City = company.City;
            revenue.Company.State = company.State;
            revenue.Company.PostCode = company.PostCode;
            revenue.Company.Phone = company.Phone;
            revenue.Company.Email = company.Email;
            revenue.Company.QttWebsites = listWebsites.Count();

            // The bonus is derived from the total page-view value computed above and from the
            // bonus list loaded for this company.
            revenue.Company.Bonus = Repository.Common.RevenueCommon.GetValueBonus(filter.IdCompany, listBonus, valuePageView);

            // position is the zero-based index of each website in the order GetWebsites returns
            // them. The vehicle value depends on it, so reordering the list changes which site
            // gets which value.
            int position = 0;
            foreach (var website in listWebsites)
            {
                var ws = new Website();

                ws.IdWebsite = website.IdWebsite;
                ws.Brand = website.Brand;
                ws.Url = website.Url;
                ws.Logo = website.Logo;
                ws.PageViews = website.PageViews;

                #region Calc
                // Share of the total as a percentage: 250 of 1000 page views gives 25. With a
                // total of zero, the float division yields NaN instead of throwing.
                ws.PageViewsPercent = (Convert.ToSingle(website.PageViews) * 100) / Convert.ToSingle(totalPageViews);
                ws.ValueVehicle = Repository.Common.RevenueCommon.GetValueVehicleByVehicle(position, vUpcByFilterPeriod, listVehicle);
                // The man-hour value depends only on the total range, so every website gets the
                // same amount.
                ws.ValueManHour = Repository.Common.RevenueCommon.GetValueManHourByRange(totalRange.Range, vUpcByFilterPeriod, listRange);
                #endregion

                revenue.ListWebsites.Add(ws);
                position += 1;
            }
            return revenue;
        }

        /// <summary>
        /// Lists every platform ordered by the plataforma column. The query names the cysatix
        /// database explicitly although it runs on the connection named QUAVOMEX.
        /// </summary>
        public async Task<IEnumerable<Plataforma>> GetPlatform()
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT * FROM [cysatix].[dbo].[Plataforma] ORDER BY plataforma");

            using (IDbConnection connection = BaseRepository.ConnectionSQL("QUAVOMEX"))
            {
                var response = await connection.QueryAsync<Plataforma>(query.ToString());

                return response;
            }
        }

        /// <summary>
        /// Returns each company of institute 1 once, provided it has at least one website with
        /// status 1. DISTINCT removes the duplicates the join produces for companies with several
        /// such websites.
        /// </summary>
        public async Task<IEnumerable<Company>> GetCompanies()
        {
            StringBuilder query = new StringBuilder();

            query.Append(@"SELECT DISTINCT
	                                C.* 
                                FROM 
	                                [webaudit].[dbo].[company] C
                                INNER JOIN 
	                                [webaudit].[dbo].[website] W ON W.idCompany = C.idCompany
                                WHERE 
	                                C.idInstitute = 1
	                                AND W.idWebsiteStatus = 1;"
            );

            using (IDbConnection connection = BaseRepository.ConnectionSQL("WEB"))
            {
                var response = await connection.QueryAsync<Company>(query.ToString());
                
                return response;


            }
        }

        /// <summary>
        /// Like GetCompanies, but with website statuses 1, 4 and 5 and an explicit column list.
        /// GROUP BY over every selected column collapses a company with several matching websites
        /// into one row, and results are ordered by company name.
        /// </summary>
        public async Task<IEnumerable<Company>> GetCompaniesDiscounts()
        {
            StringBuilder query = new StringBuilder();

            query.Append(@"SELECT c.idInstitute, c.idCompany, c.company, c.corporateName, c.address, c.city, c.state, 
	                                c.idGeoCountry, c.postCode, c.phone, c.email, c.json 
                            FROM company as c 
                            INNER JOIN website as w ON c.idCompany = w.idCompany
                            INNER JOIN website_status as ws ON w.idWebsiteStatus = ws.idWebsiteStatus
                            WHERE ws.idWebsiteStatus IN (1,4,5) and c.idinstitute = 1
                            GROUP BY c.idInstitute, c.idCompany, c.company, c.corporateName, c.address, c.city, c.state, 
		                                c.idGeoCountry, c.postCode, c.phone, c.email, c.json
                            ORDER BY c.company");

            using (IDbConnection connection = BaseRepository.ConnectionSQL("WEB"))
            {
                var response = await connection.QueryAsync<Company>(query.ToString());

                return response;
            }
        }

        /// <summary>
        /// Returns all company_bonus rows for one company and platform, or an empty sequence when
        /// there are none.
        /// </summary>
        public async Task<IEnumerable<CompanyBonus>> ListCompaniesBonus(int idCompany, int idPlataform)
        {

            var query = $@"SELECT * FROM [revenue].[dbo].[company_bonus]
                          WHERE idCompany = {idCompany} AND idPlataform = {idPlataform}";

            using (IDbConnection connection = BaseRepository.ConnectionSQL("REVENUE"))
            {
                var response = await connection.QueryAsync<CompanyBonus>(query);

                return response;
            }
        }

        /// <summary>
        /// Dates are sent as yyyy-MM-dd strings. When EndPeriod is null the shorter statement
        /// leaves endPeriod out of the column list, so that column gets the table's default.
        /// </summary>
        public async Task<bool> Create(CompanyBonus company)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("REVENUE"))
            {
                string date = null;
                if (company.EndPeriod != null)
                {
                    // Formatted only when present. Otherwise date stays null and is passed as
                    // EndPeriod, but the shorter statement never references it.
                    date = company.EndPeriod.Value.ToString("yyyy-MM-dd");
                }

                string query = "";

                if (company.EndPeriod != null)
                {
                    query = @"INSERT INTO company_bonus (
                                idPlataform,   idCompany, startPeriod, endPeriod, 
                                value, prefixed, 
                                exchange, obs)
                            VALUES(@IdPlataform, 
                                @IdCompany, 
                                @StartPeriod, 
                                @EndPeriod, 
                                @Value, 
                                @Prefixed, 
                                @Exchange, 
                                @Obs);";

                }
                else
                {
                    query = @"INSERT INTO company_bonus (
                                idPlataform,   idCompany, startPeriod, value, prefixed, exchange, obs)
                            VALUES(@IdPlataform, @IdCompany, 
                                @StartPeriod, 
                                @Value, @Prefixed, 
                                @Exchange, @Obs);";

                }
                // The result reports whether the row was written.
                var response = await connection.ExecuteAsync(query, new
                {
                    company.IdPlataform,
                    company.IdCompany,
                    StartPeriod = company.StartPeriod.ToString("yyyy-MM-dd"),
                    EndPeriod = date,
                    company.Value,
                    company.Prefixed,
                    company.Exchange,
                    company.Obs
                });

                return response > 0;
            }
        }

        /// <summary>
        /// Updates the row identified by IdCompanyBonus, overwriting every column including
        /// idPlataform and idCompany. A null EndPeriod sets endPeriod to NULL explicitly. Unlike
        /// Create, the dates are passed as DateTime values rather than formatted strings.
        /// </summary>
        public async Task<bool> Edit(CompanyBonus company)
        {
            using (IDbConnection connection = BaseRepository.ConnectionSQL("REVENUE"))
            {
                var query = "";

                if (company.EndPeriod != null)
                {
                    query = @"UPDATE company_bonus
                        SET idPlataform = @IdPlataform,
                        idCompany	= @IdCompany,
                        startPeriod	= @StartPeriod,
                        endPeriod	= @EndPeriod,
                        value		= @Value,
                        prefixed	= @Prefixed,
                        exchange	= @Exchange,
                        obs			= @Obs
                        WHERE idCompanyBonus = @IdCompanyBonus;";
                }
                else
                {
                    query = @"UPDATE company_bonus
                        SET idPlataform = @IdPlataform,
                        idCompany	= @IdCompany,
                        startPeriod	= @StartPeriod,
                        endPeriod	= NULL,
                        value		= @Value,
                        prefixed	= @Prefixed,
                        exchange	= @Exchange,
                        obs			= @Obs
                        WHERE idCompanyBonus = @IdCompanyBonus;";

                }

                // As with Create, the bool reports whether a row was updated.
                var response = await connection.ExecuteAsync(query, new
                {
                    company.IdPlataform,
                    company.IdCompany,
                    company.StartPeriod,
                    company.EndPeriod,
                    company.Value,
                    company.Prefixed,
                    company.Exchange,
                    company.Obs,
                    company.IdCompanyBonus
                });

                return response > 0;
            }
        }

    }
}
