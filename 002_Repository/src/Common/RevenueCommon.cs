/*
 * Holds the revenue calculation helpers. Dapper queries read billing settings that are valid on a
 * given month-end day, plus audited monthly page views and stored revenue rows. Static helpers
 * then turn those lists into amounts rounded to two decimals, bonus labels, range movement flags
 * and a CSS class. The settings queries use the last day of the period's month, or of the month
 * before when their revenue flag is set. Three of them wrap their SQL with GetStringSQLCommand to
 * keep one row per key. Rows from GetPreviousCompanyRevenue feed GetIncrease and
 * GetPreviousIncrease, whose results GetStatusIncrease compares. The label from GetBonus is what
 * GetCss matches on.
 */
using Dapper;
using Entities.Revenue;
using Repository;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Repository.Common
{
    /// <summary>
    /// Stateless. Every query method opens its own connection through BaseRepository.ConnectionSQL
    /// and disposes it before returning.
    /// </summary>
    public static class RevenueCommon
    {
        /// <summary>
        /// Returns the current movement only when the two earlier periods moved the same way as the
        /// current one. Previous true, Last true and Increase true gives true. Any null in the
        /// chain, or any mismatch, gives null.
        /// </summary>
        public static bool? GetStatusIncrease(CalcCompanyRevenue company)
        {
            // The equality chain plus the non-null check on Increase means all three values are
            // equal and none of them is null.
            if (company.PreviousIncrease.Previous == company.PreviousIncrease.Last
                && company.Increase != null
                && company.PreviousIncrease.Last == company.Increase)
            {
                return company.Increase;
            }

            return null;
        }

        /// <summary>
        /// Picks a row colour in a fixed priority: new website, then range up, then range down,
        /// then the bonus label. bonus must be non-null whenever newWebsite is false and increase
        /// is null, or Contains throws.
        /// </summary>
        public static string GetCss(bool newWebsite, string bonus, bool? increase)
        {
            if (newWebsite)
            {
                return "bg-light-purple";
            }
            else if (increase == true)
            {
                return "bg-light-green";
            }
            else if (increase == false)
            {
                return "bg-light-red";
            }

            else if (bonus.Contains("PERMUTA"))
            {
                return "bg-light-yellow";
            }
            else if (bonus.Contains("PRÉ-FIXADO"))
            {
                return "bg-light-orange";
            }

            else if (bonus != "0.00%")
            {
                return "bg-light-blue";
            }

            return string.Empty;
        }

        /// <summary>
        /// Pegar o primeiro dia do mês da data informada 
        /// </summary>
        /// <param name="period">Período</param>
        public static DateTime GetFirstDayOfMonth(DateTime period)
        {
            return new DateTime(period.Year, period.Month, 1);
        }

        /// <summary>
        /// Pegar o ultimo dia do mês da data informada 
        /// </summary>
        /// <param name="period">Período</param>
        public static DateTime GetLastDayOfMonth(DateTime period)
        {
            // period.Day - period.Day is zero, so the day becomes DaysInMonth. For February in a
            // leap year the result is day 29, and the time of day is dropped.
            return new DateTime(period.Year, period.Month, period.Day - period.Day + DateTime.DaysInMonth(period.Year, period.Month));
        }

        /// <summary>
        /// Expects the rows from GetPreviousCompanyRevenue, at most two months and oldest first.
        /// With two rows, Previous is the older month's Increase and Last is the newer one's. With
        /// one row only Last is set. With none, both stay null.
        /// </summary>
        public static Increase GetPreviousIncrease(IEnumerable<CompanyRevenueWebsite> listPreviousPeriodRevenue)
        {
            Increase previousIncrease = new Increase
            {
                Previous = null,
                Last = null
            };

            // Count() enumerates the sequence, and FirstOrDefault and LastOrDefault enumerate it
            // again. A lazily evaluated source would be read several times.
            if (listPreviousPeriodRevenue.Count() > 0)
            {
                if (listPreviousPeriodRevenue.Count() == 2)
                {
                    previousIncrease.Previous = listPreviousPeriodRevenue.FirstOrDefault().Increase;
                }

                previousIncrease.Last = listPreviousPeriodRevenue.LastOrDefault().Increase;
            }

            return previousIncrease;
        }

        /// <summary>
        /// Compares the current range with the range billed in the latest earlier row. For example,
        /// rangeNow 3 against a billed 2 gives true, and against a billed 4 gives false. An equal
        /// range, or no earlier rows, gives null.
        /// </summary>
        public static bool? GetIncrease(int rangeNow, IEnumerable<CompanyRevenueWebsite> listPreviousPeriodRevenue)
        {
            if (listPreviousPeriodRevenue.Count() > 0)
            {
                if (rangeNow < listPreviousPeriodRevenue.LastOrDefault().RangePageViewsBilled)
                {
                    return false;
                }
                else if (rangeNow > listPreviousPeriodRevenue.LastOrDefault().RangePageViewsBilled)
                {
                    return true;
                }
            }

            return null;
        }

        /// <summary>
        /// Converts a company's bonus into a percentage, using the first matching bonus row.
        /// Exchange is checked before a fixed price, and a fixed price before a percentage. An
        /// exchange returns the marker -1.
        /// </summary>
        public static float GetValueBonus(int idCompany, IEnumerable<CompanyBonus> listCompanyBonus, float valueRangePageViewNow)
        {
            var bonus = listCompanyBonus.Where(a => a.IdCompany == idCompany).FirstOrDefault();

            if (bonus != null)
            {
                if (bonus.Exchange)
                {
                    return -1;
                }
                else if (bonus.Prefixed > 0)
                {
                    // Expresses a fixed price as the discount it implies against the range value.
                    // For example, prefixed 800 against a range value of 1000 gives 100 - 80 = 20.
                    // A range value of zero makes the float division infinite, so the result is
                    // negative infinity.
                    return (100) - (bonus.Prefixed * 100 / valueRangePageViewNow);
                }
                else if (bonus.Value > 0)
                {
                    return bonus.Value;
                }
            }

            return 0;
        }

        /// <summary>
        /// Same precedence as GetValueBonus, but returns a label for display and for GetCss. A
        /// percentage of 15 becomes "15.00%". The decimal separator follows the current culture.
        /// </summary>
        public static string GetBonus(int idCompany, IEnumerable<CompanyBonus> listCompanyBonus)
        {
            var bonus = listCompanyBonus.Where(a => a.IdCompany == idCompany).FirstOrDefault();

            if (bonus != null)
            {
                if (bonus.Exchange)
                {
                    return "PERMUTA";
                }
                else if (bonus.Prefixed > 0)
                {
                    return "PRÉ-FIXADO";
                }
                else if (bonus.Value > 0)
                {
                    return bonus.Value.ToString("n2") + "%";
                }
            }

            return "0.00%";
        }

        /// <summary>
        /// Applies the bonus to an amount. An exchange bills nothing. A fixed price replaces the
        /// amount. A percentage discounts it: value 1000 with bonus 15 gives 1000 - 150 = 850.
        /// Without a bonus row the amount is unchanged.
        /// </summary>
        public static float GetCalcBonus(float value, int idCompany, IEnumerable<CompanyBonus> listCompanyBonus)
        {
            var bonus = listCompanyBonus.Where(a => a.IdCompany == idCompany).FirstOrDefault();

            if (bonus != null)
            {
                if (bonus.Exchange)
                {
                    return 0;
                }
                else if (bonus.Prefixed > 0)
                {
                    return bonus.Prefixed;
                }
                else if (bonus.Value > 0)
                {
                    return value - (value * bonus.Value / 100);
                }
            }

            return value;
        }

        /// <summary>
        /// percent is a percentage of the UBC value. For example, 200 and 12.5 give 25.
        /// </summary>
        public static float GetValue(float valueUbc, float percent)
        {
            return GetRoundedValue(valueUbc * percent / 100);
        }

        /// <summary>
        /// Rounds by formatting with two decimals and parsing the text back, both in the current
        /// culture. Group separators from "n2" are accepted by float.Parse. For example, 1234.567
        /// gives 1234.57.
        /// </summary>
        public static float GetRoundedValue(float value)
        {
            return float.Parse(value.ToString("n2"));
        }

        /// <summary>
        /// Looks up the man-hour percentage for the range and scales it by the number of websites.
        /// For example, UBC 200, man hour 10 and 3 websites give 60. A range that is not in the
        /// list yields zero.
        /// </summary>
        public static float GetValueManHour(int rangePageViews, int qttWebsites, float valueUbc, IEnumerable<CompanyRangeMetric> listCompanyRangePageViews)
        {
            var manHour = listCompanyRangePageViews.Where(a => a.Range == rangePageViews).Select(a => a.ManHour).FirstOrDefault();

            return GetRoundedValue(valueUbc * manHour / 100 * qttWebsites);
        }

        public static float GetValueManHourByRange(int rangePageViews, float valueUbc, IEnumerable<CompanyRangeMetric> listCompanyRangePageViews)
        {
            var manHour = listCompanyRangePageViews.Where(a => a.Range == rangePageViews).Select(a => a.ManHour).FirstOrDefault();

            return GetRoundedValue(valueUbc * manHour / 100);
        }

        /// <summary>
        /// Adds the vehicle percentages for vehicles 1 up to qttWebsites - 1 and rounds once at the
        /// end. For example, 3 websites add vehicles 1 and 2. A count of 0 or 1 gives 0, and a
        /// vehicle not in the list adds 0.
        /// </summary>
        public static float GetValueVehicle(int qttWebsites, float valueUbc, IEnumerable<CompanyRangeVehicle> listCompanyVehicleRangePageViews)
        {
            float result = 0;
            for (int i = 1; i < qttWebsites; i++)
            {
                // FirstOrDefault runs the filter at once, so the lambda sees the current i.
                var value = listCompanyVehicleRangePageViews.Where(a => a.Vehicle == i).Select(a => a.Value).FirstOrDefault();
                result += valueUbc * value / 100;
            }

            return GetRoundedValue(result);
        }

        /// <summary>
        /// Single-vehicle form of GetValueVehicle. It rounds each vehicle on its own, so summing
        /// these results can differ from GetValueVehicle by cents.
        /// </summary>
        public static float GetValueVehicleByVehicle(int vehicle, float valueUbc, IEnumerable<CompanyRangeVehicle> listCompanyVehicleRangePageViews)
        {
            var value = listCompanyVehicleRangePageViews.Where(a => a.Vehicle == vehicle).Select(a => a.Value).FirstOrDefault();

            return GetRoundedValue(valueUbc * value / 100); ;
        }

        /// <summary>
        /// The range's price percentage applied to UBC. A missing range yields 0.
        /// </summary>
        public static float GetValuePageViews(int rangePageViews, float valueUbc, IEnumerable<CompanyRangeMetric> listCompanyRangePageViews)
        {
            var value = listCompanyRangePageViews.Where(a => a.Range == rangePageViews).Select(a => a.Value).FirstOrDefault();

            return GetRoundedValue(valueUbc * value / 100);
        }

        /// <summary>
        /// Returns the first tier, in list order, whose Metric ceiling is at least pageViews. Lists
        /// from GetListCompanyRangeMetric come ordered by [value]. Returns null when pageViews
        /// exceed every ceiling.
        /// </summary>
        public static CompanyRangeMetric GetCompanyRangePageViewsByPageViews(long pageViews, IEnumerable<CompanyRangeMetric> listCompanyRangePageViews)
        {
            return listCompanyRangePageViews.Where(a => a.Metric >= pageViews).FirstOrDefault();
        }

        /// <summary>
        /// Returns null when no tier has that range number.
        /// </summary>
        public static CompanyRangeMetric GetCompanyRangePageViewsByRange(int range, IEnumerable<CompanyRangeMetric> listCompanyRangePageViews)
        {
            return listCompanyRangePageViews.Where(a => a.Range == range).FirstOrDefault();
        }

        /// <summary>
        /// The inner query must expose [position] and [value] columns. Keeping position 1 leaves
        /// the top-ranked row of each ROW_NUMBER partition, and the outer query sorts those rows by
        /// value ascending.
        /// </summary>
        public static string GetStringSQLCommand(string sqlCommand)
        {
            return
                @"SELECT
                        *
                      FROM 
                        (" + sqlCommand + @") tb
                      WHERE
                        [position] = 1
                      ORDER BY
                        [value]"
            ; 
        }

        /// <summary>
        /// Reads audited monthly page views for the month two months before the period. For
        /// example, a March period uses the last day of January. It returns one row per company
        /// with its distinct website count and total page views.
        /// </summary>
        public static IEnumerable<Company> GetListCompany(DateTime periodRevenue, int idPlataform)
        {
            string lastDay = GetLastDayOfMonth(periodRevenue.AddMonths(-2)).ToString("yyyy-MM-dd");

            string sqlCommand =
                @"SELECT
	                             C.[idCompany]
	                            ,C.[company] AS [Name]
                                ,MC.[lastDay]
                                ,COUNT(DISTINCT(W.[idWebsite])) AS qttWebsites            
                                ,SUM(MC.[pageView]) AS pageViews
                             FROM [webaudit].[dbo].[metrics_audit_web_certified] MC
                             INNER JOIN [webaudit].[dbo].[website] W ON W.[idWebsite] = MC.[idWebsite]
                             INNER JOIN [webaudit].[dbo].[company] C ON C.[idCompany] = W.[idCompany]
                             WHERE
                                C.[idInstitute] = 1
	                            AND MC.[idWeek] IS NULL 
	                            AND MC.[lastDay] = @lastDay
                                AND MC.[idWebsite] NOT IN (45)
                             GROUP BY	                            
	                             C.[idCompany]
	                            ,C.[company]
                                ,MC.[lastDay]
                             ORDER BY
                                C.[company]"
        ;

            // Dapper's Query buffers by default, so the rows are read before the using block
            // closes the connection.
            using (IDbConnection db = BaseRepository.ConnectionSQL("WEB"))
            {
                return db.Query<Company>(sqlCommand, new { lastDay });
            }
        }

        public static IEnumerable<CompanyBonus> GetListCompanyBonus(DateTime periodRevenue, int idPlataform, int? idCompany = null)
        {
            // A bonus counts if its validity covers the last day of the month before the billing
            // period. When several bonus rows cover that day, the ROW_NUMBER keeps the one that
            // ends latest for each company, an open-ended one first.
            string period = GetLastDayOfMonth(periodRevenue.AddMonths(-1)).ToString("yyyy-MM-dd");
            // The company filter is added only when idCompany has a value. The parameter is still
            // passed as null otherwise, which the SQL then ignores.
            string whereAux = idCompany.HasValue ? "AND [idCompany] = @idCompany" : "";
            string sqlCommand =
                string.Format(
                    @"SELECT
                                ROW_NUMBER() OVER(PARTITION BY [idCompany] ORDER BY ISNULL([endPeriod], '9999-12-31') DESC) AS [position]
                                ,[idCompanyBonus]
                                ,[idPlataform]
                                ,[idCompany]
                                ,[startPeriod]
                                ,[endPeriod]
                                ,[value]
                                ,[prefixed]
                                ,[exchange]
                             FROM
                                [revenue].[dbo].[company_bonus]
                             WHERE
                                [idPlataform] IN (@idPlataform)
                                AND ([endPeriod] >= @period OR [endPeriod] IS NULL)  AND [startPeriod] <= @period
                                {0}"
                    , whereAux
                );

            using (IDbConnection db = BaseRepository.ConnectionSQL("REVENUE"))
            {
                // The wrapper keeps position 1, so each company contributes at most one bonus row.
                // The first match in the Get*Bonus helpers is therefore that row.
                return db.Query<CompanyBonus>(GetStringSQLCommand(sqlCommand), new { idPlataform, period, idCompany });
            }
        }

        /// <summary>
        /// Vehicle price tiers valid on the period's last day, or on the previous month's last day
        /// when revenue is true. For example, a March period with revenue set uses the end of
        /// February.
        /// </summary>
        public static IEnumerable<CompanyRangeVehicle> GetListCompanyRangeVehicle(DateTime periodRevenue, int idPlataform, bool revenue)
        {
            string period = GetLastDayOfMonth(periodRevenue).ToString("yyyy-MM-dd");

            if (revenue)
            {
                period = GetLastDayOfMonth(periodRevenue.AddMonths(-1)).ToString("yyyy-MM-dd");
            }

            string sqlCommand =
                    @"SELECT 
                                 ROW_NUMBER() OVER(PARTITION BY [idPlataform], [startPeriod], [vehicle] ORDER BY ISNULL([endPeriod], '9999-12-31') DESC) AS [position]
	                            ,[idCompanyRangeVehicle]
                                ,[idPlataform]
                                ,[startPeriod]
                                ,[endPeriod]
                                ,[vehicle]
                                ,[value]
                             FROM 
                                [revenue].[dbo].[company_range_vehicle]
                             WHERE
                                [idPlataform] IN (@idPlataform)
                                AND ([endPeriod] >= @period OR [endPeriod] IS NULL)  AND [startPeriod] <= @period";

            using (IDbConnection db = BaseRepository.ConnectionSQL("REVENUE"))
            {
                return db.Query<CompanyRangeVehicle>(GetStringSQLCommand(sqlCommand), new { idPlataform, period });
            }
        }

        /// <summary>
        /// Returns, for each distinct percentage, the highest vehicle number that carries it,
        /// ordered by vehicle. For example, vehicles 1 to 3 at 5 and vehicles 4 to 6 at 3 give (3,
        /// 5) and (6, 3). This query is not wrapped, so duplicate rows are not removed.
        /// </summary>
        public static IEnumerable<CompanyRangeVehicle> GetListCompanyMaxRangeVehicle(DateTime periodRevenue, int idPlataform, bool revenue)
        {
            string period = GetLastDayOfMonth(periodRevenue).ToString("yyyy-MM-dd");

            if (revenue)
            {
                period = GetLastDayOfMonth(periodRevenue.AddMonths(-1)).ToString("yyyy-MM-dd");
            }

            string sqlCommand =
                    @"SELECT  
                                        MAX([vehicle]) AS [vehicle]
                                        ,[value]
                                    FROM 
                                        [revenue].[dbo].[company_range_vehicle]
                                    WHERE
                                        [idPlataform] IN (@idPlataform)
                                        AND ([endPeriod] >= @period OR [endPeriod] IS NULL)  AND [startPeriod] <= @period
                                    GROUP BY
                                        [value]
                                    ORDER BY
                                        [vehicle]";

            using (IDbConnection db = BaseRepository.ConnectionSQL("REVENUE"))
            {
                return db.Query<CompanyRangeVehicle>(sqlCommand, new { idPlataform, period });
            }
        }

        /// <summary>
        /// Page-view tiers with their ceiling, price and man-hour percentages, deduplicated per
        /// platform, start and metric. The result is ordered by price for
        /// GetCompanyRangePageViewsByPageViews.
        /// </summary>
        public static IEnumerable<CompanyRangeMetric> GetListCompanyRangeMetric(DateTime periodRevenue, int idPlataform, bool revenue)
        {
            string period = GetLastDayOfMonth(periodRevenue).ToString("yyyy-MM-dd");

            if (revenue)
            {
                period = GetLastDayOfMonth(periodRevenue.AddMonths(-1)).ToString("yyyy-MM-dd");
            }

            string sqlCommand =
                    @"SELECT 
		                        ROW_NUMBER() OVER(PARTITION BY [idPlataform], [startPeriod], [metric] ORDER BY ISNULL([endPeriod], '9999-12-31') DESC) AS [position]
		                        ,[idCompanyRangeMetric]
		                        ,[idPlataform]
		                        ,[startPeriod]
		                        ,[endPeriod]
                                ,[range]
		                        ,[metric]
		                        ,[value]
		                        ,[manHour]
                                ,[manHourSpecial]
	                        FROM 
		                        [revenue].[dbo].[company_range_metric]
                            WHERE
                                [idPlataform] IN (@idPlataform)
                                AND ([endPeriod] >= @period OR [endPeriod] IS NULL)  AND [startPeriod] <= @period";

            using (IDbConnection db = BaseRepository.ConnectionSQL("REVENUE"))
            {
                return db.Query<CompanyRangeMetric>(GetStringSQLCommand(sqlCommand), new { idPlataform, period });
            }
        }

        /// <summary>
        /// Contributions valid on the chosen day, joined to their names and ordered by
        /// contributionOrder. No deduplication is applied.
        /// </summary>
        public static IEnumerable<CompanyContribution> GetListCompanyContribution(DateTime periodRevenue, int idPlataform, bool revenue)
        {
            string period = GetLastDayOfMonth(periodRevenue).ToString("yyyy-MM-dd");

            if (revenue)
            {
                period = GetLastDayOfMonth(periodRevenue.AddMonths(-1)).ToString("yyyy-MM-dd");
            }

            string sqlCommand =
                    @"SELECT  
                                        CC.[idCompanyContribution]
                                       ,CC.[startPeriod]
                                       ,CC.[endPeriod]
                                       ,CC.[value]
                                       ,CC.[contributionOrder]
	                                   ,C.[contribution]
                                       ,C.[description]
                                    FROM
                                        [revenue].[dbo].[company_contribution] CC
                                    INNER JOIN
                                        [revenue].[dbo].[contribution] C ON C.[idContribution] = CC.[idContribution]                                   
                                    WHERE
                                        CC.[idPlataform] IN (@idPlataform)
                                        AND (CC.[endPeriod] >= @period OR CC.[endPeriod] IS NULL)  AND CC.[startPeriod] <= @period
                                    ORDER BY
                                        CC.[contributionOrder]";

            using (IDbConnection db = BaseRepository.ConnectionSQL("REVENUE"))
            {
                return db.Query<CompanyContribution>(sqlCommand, new { idPlataform, period });
            }
        }

        /// <summary>
        /// Returns the UBC value valid on the period's month end, or the previous month's end when
        /// revenue is true. FirstOrDefault gives 0 when no row is valid.
        /// </summary>
        public static float GetValueUbc(DateTime periodRevenue, bool revenue = false)
        {
            string period = GetLastDayOfMonth(periodRevenue).ToString("yyyy-MM-dd");

            if (revenue)
            {
                period = GetLastDayOfMonth(periodRevenue.AddMonths(-1)).ToString("yyyy-MM-dd");
            }

            string sqlCommand =
                 @" SELECT TOP 1                                
	                                     [idUbc]
                                        ,[startPeriod]
                                        ,[endPeriod]
                                        ,[value]
                                     FROM 
	                                    [revenue].[dbo].[ubc]
                                     WHERE
	                                    ([endPeriod] >= @period OR [endPeriod] IS NULL)  AND [startPeriod] <= @period";

            using (IDbConnection db = BaseRepository.ConnectionSQL("REVENUE"))
            {
                return db.Query<Ubc>(sqlCommand, new { period }).Select(a => a.Value).FirstOrDefault();
            }
        }

        /// <summary>
        /// Multiplies the current month's UBC by the first range value stored for one fixed
        /// platform id and valid on the month end. This makes two separate connections. Either
        /// lookup missing makes the result 0.
        /// </summary>
        public static float GetWordPrice(DateTime periodRevenue)
        {
            string period = GetLastDayOfMonth(periodRevenue).ToString("yyyy-MM-dd");
            // The revenue flag is not passed, so UBC is taken for the period's own month, the same
            // day used by the query below.
            float ubc = GetValueUbc(periodRevenue);

            string sqlCommand =
                @" SELECT
	                                    value 
                                     FROM 
	                                    [revenue].[dbo].[company_range_metric]
                                     WHERE
                                        [idPlataform] = 11        
	                                    AND ([endPeriod] >= @period OR [endPeriod] IS NULL)  AND [startPeriod] <= @period";

            using (IDbConnection db = BaseRepository.ConnectionSQL("REVENUE"))
            {
                var wordPrice = db.Query<float>(sqlCommand, new { period });
                return ubc * wordPrice.FirstOrDefault();
            }
        }

        /// <summary>
        /// Loads every stored revenue row for the period's month across all companies. Rows are
        /// matched on the month's first day, which means [periodRevenue] is stored as the first day
        /// of the month.
        /// </summary>
        public static IEnumerable<CompanyRevenueWebsite> GetCompanyRevenue(DateTime periodRevenue, int idPlataform)
        {
            string firstDayOfMonth = GetFirstDayOfMonth(periodRevenue).ToString("yyyy-MM-dd");

            string sqlCommand =
                @"SELECT 	 
                                 CR.[idCompany]
                                ,NULL AS [Company]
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
                                ,[newWebsite]
                            FROM 
	                            [revenue].[dbo].[company_revenue_website] CR
                            WHERE
	                            [periodRevenue] = @firstDayOfMonth";

            using (IDbConnection db = BaseRepository.ConnectionSQL("REVENUE"))
            {
                return db.Query<CompanyRevenueWebsite>(sqlCommand, new { firstDayOfMonth });
            }
        }

        /// <summary>
        /// Loads one company's stored rows for the two months before the period, oldest first. For
        /// example, a March period yields January and February. A missing month simply leaves one
        /// row or none, which GetPreviousIncrease and GetIncrease handle.
        /// </summary>
        public static IEnumerable<CompanyRevenueWebsite> GetPreviousCompanyRevenue(DateTime periodRevenue, int idCompany)
        {
            string firstDayOfMonth = GetFirstDayOfMonth(periodRevenue.AddMonths(-2)).ToString("yyyy-MM-dd");
            string currentFirstDayOfMonth = GetFirstDayOfMonth(periodRevenue).ToString("yyyy-MM-dd");

            string sqlCommand =
                    @"SELECT 	 
                                     [idCompany]
                                    ,[periodRevenue]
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
                                FROM 
	                                [revenue].[dbo].[company_revenue_website]                            
                                WHERE
	                                [periodRevenue] >= @firstDayOfMonth AND [periodRevenue] < @currentFirstDayOfMonth
	                                AND [idCompany] = @idCompany
                                ORDER BY
                                    [periodRevenue]";

            using (IDbConnection db = BaseRepository.ConnectionSQL("REVENUE"))
            {
                return db.Query<CompanyRevenueWebsite>(sqlCommand, new { firstDayOfMonth, currentFirstDayOfMonth, idCompany });
            }
        }
        
        /// <summary>
        /// Returns the company's contact details, or null when the id does not exist.
        /// </summary>
        public static Company GetCompanyWebsites( int idCompany)
        {
            #region [ SQL ]

            string sqlCommand =
                @"SELECT
                                    [idCompany]
                                    ,[company] AS [name]
                                    ,[address]
                                    ,[city]
                                    ,[state]
                                    ,[postCode]
                                    ,[phone]
                                    ,[email]
                                FROM
                                    [webaudit].[dbo].[company]
                                WHERE
                                    [idCompany] = @idCompany";

            #endregion

            using (IDbConnection db = BaseRepository.ConnectionSQL("WEB"))
            {
                return db.Query<Company>(sqlCommand, new { idCompany }).FirstOrDefault();
            }
        }

        /// <summary>
        /// Per-website monthly page views for one company on the given month end, highest first.
        /// lastDay is bound as a DateTime here, unlike the string used in GetListCompany.
        /// </summary>
        public static IEnumerable<Website> GetWebsites(DateTime lastDay, int idCompany)
        {
            #region [ SQL ]

            string sqlCommand =
                @"SELECT
	                                     W.[idWebsite]
	                                    ,W.[brand]
	                                    ,W.[website] AS [url] 
                                        ,W.[logo]         
	                                    ,SUM(MC.[pageView]) AS [pageViews]
                                    FROM [webaudit].[dbo].[metrics_audit_web_certified] MC
                                    INNER JOIN [webaudit].[dbo].[website] W ON W.[idWebsite] = MC.[idWebsite]
                                    WHERE 
	                                        MC.[idWeek] IS NULL 
	                                    AND MC.[lastDay] = @lastDay
	                                    AND W.[idCompany] = @idCompany
                                    GROUP BY
	                                     W.[idWebsite]
	                                    ,W.[website]	
	                                    ,W.[brand]
                                        ,W.[logo]
	                                    ,MC.[lastDay]
                                    ORDER BY
	                                    [pageViews] DESC";

            #endregion

            using (IDbConnection db = BaseRepository.ConnectionSQL("WEB"))
            {
                return db.Query<Website>(sqlCommand, new { lastDay, idCompany });
            }
        }
    }
}
