/*
 * Turns per-hour device metrics into chart series and spreadsheet rows. GetDayPartsList builds one
 * DaypartsModel per hour from raw metrics, split by IdDayPartType into WeekList and WeekendList,
 * and GetDaypartsExcel flattens those models into rows. GetDaypartChart and GetUniqueBrowserChart
 * wrap five device series (desktop, smartphone, tablet, others, suspicious) in a ChartModel,
 * either as raw counts or as percentages. The unique-browser percentages divide by per-device
 * totals in the dictionary shape that GetUniqueBrowserDevices builds, keyed by plural device
 * names. GetUniqueBrowserMedia can first divide the counts in place by 5 or 2.
 */
using Entities._Shared;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Services.Helpers
{
    public static class DayPartsHelper
    {
        /// <summary>
        /// Copies the caller's labels and flags onto a new ChartModel, then appends the five
        /// series. Each series holds one value per entry of model, in model order, so dayList lines
        /// up with those values only when it follows the same order.
        /// </summary>
        public static ChartModel GetDaypartChart(string title, string div, List<string> dayList, List<DaypartsDevices> model, bool isPercent)
        {
            var daypartChart = new ChartModel
            {
                Title = title,
                Div = div,
                IsPercent = isPercent,
                DaysList = dayList
            };

            daypartChart.SeriesList.AddRange(GetDaypartSeries(model, isPercent));

            return daypartChart;
        }

        private static List<ChartSerieModel> GetDaypartSeries(List<DaypartsDevices> model, bool isPercent)
        {
            // The five lists keep the row order of model and become series in a fixed order:
            // Desktop, Smartphone, Tablet, Others, Suspicious.
            List<decimal?> desktop, smartphone, tablet, others, suspicious;

            if (isPercent)
            {
                // The totals come from the model itself. Sum skips null counts, so a column that
                // is all null totals 0 and falls into the null-divisor case below.
                var desktopTotal = model.Select(x => x.Desktops).Sum();
                var smartphoneTotal = model.Select(x => x.Smartphones).Sum();
                var tabletTotal = model.Select(x => x.Tablets).Sum();
                var othersTotal = model.Select(x => x.Others).Sum();
                var suspiciousTotal = model.Select(x => x.Suspicious).Sum();

                // Each row becomes its share of that device's total across the model, so 30 out of
                // a total of 120 gives 25. A null count stays null, and a device whose total is 0
                // gets null values.
                desktop = model.Select(x => ((decimal?)x.Desktops * 100) / (desktopTotal == 0 ? null : desktopTotal)).ToList();
                smartphone = model.Select(x => ((decimal?)x.Smartphones * 100) / (smartphoneTotal == 0 ? null : smartphoneTotal)).ToList();
                tablet = model.Select(x => ((decimal?)x.Tablets * 100) / (tabletTotal == 0 ? null : tabletTotal)).ToList();
                others = model.Select(x => ((decimal?)x.Others * 100) / (othersTotal == 0 ? null : othersTotal)).ToList();
                suspicious = model.Select(x => ((decimal?)x.Suspicious * 100) / (suspiciousTotal == 0 ? null : suspiciousTotal)).ToList();
            }
            else
            {
                // Raw counts are only widened to decimal? so that both branches produce the same
                // list type, and null counts stay null.
                desktop = model.Select(x => (decimal?)x.Desktops).ToList();
                smartphone = model.Select(x => (decimal?)x.Smartphones).ToList();
                tablet = model.Select(x => (decimal?)x.Tablets).ToList();
                others = model.Select(x => (decimal?)x.Others).ToList();
                suspicious = model.Select(x => (decimal?)x.Suspicious).ToList();
            }

            // These labels are singular, unlike the plural labels used for the unique-browser
            // series.
            var desktopSerie = new ChartSerieModel(desktop, "Desktop");
            var smartSerie = new ChartSerieModel(smartphone, "Smartphone");
            var tabletSerie = new ChartSerieModel(tablet, "Tablet");
            var othersSerie = new ChartSerieModel(others, "Others");
            var suspiciousSerie = new ChartSerieModel(suspicious, "Suspicious");

            return new List<ChartSerieModel> { desktopSerie, smartSerie, tabletSerie, othersSerie, suspiciousSerie };
        }

        /// <summary>
        /// Same shape as GetDaypartChart, but the percentages are taken against totals passed in by
        /// the caller, not against sums over model.
        /// </summary>
        public static ChartModel GetUniqueBrowserChart(
            string title,
            string div,
            List<string> dayList,
            List<DaypartsDevices> model,
            Dictionary<string, Int64?> total,
            bool isPercent)
        {
            var daypartChart = new ChartModel
            {
                Title = title,
                Div = div,
                IsPercent = isPercent,
                DaysList = dayList
            };

            daypartChart.SeriesList.AddRange(GetUniqueBrowserSeries(model, total, isPercent));

            return daypartChart;
        }

        private static List<ChartSerieModel> GetUniqueBrowserSeries(
            List<DaypartsDevices> model,
            Dictionary<string, Int64?> total,
            bool isPercent)
        {
            List<decimal?> desktop, smartphone, tablet, others, suspicious;

            if (isPercent)
            {
                // A device with no usable total gets this empty list instead of a row-aligned one,
                // so its series has no points at all. The same instance is reused for every such
                // device.
                var totalZeroList = new List<decimal?>();

                // TryGetValue leaves the out value null when a key is missing or holds null. The
                // HasValue checks below stop the indexer from being reached in that case, where it
                // would throw KeyNotFoundException.
                total.TryGetValue("Desktops", out Int64? desktopTotal);
                total.TryGetValue("Smartphones", out Int64? smartphonesTotal);
                total.TryGetValue("Tablets", out Int64? tabletsTotal);
                total.TryGetValue("Others", out Int64? othersTotal);
                total.TryGetValue("Suspicious", out Int64? suspiciousTotal);

                // Example: a row with 40 desktop unique browsers and a Desktops total of 200 gives
                // 40 * 100 / 200 = 20. A row with a null count stays null, and a total of 0 or
                // less takes the empty-list branch.
                desktop = desktopTotal.HasValue && total["Desktops"] > 0 ?
                    model.Select(x => ((decimal?)x.Desktops * 100) / total["Desktops"]).ToList() :
                    totalZeroList;

                smartphone = smartphonesTotal.HasValue && total["Smartphones"] > 0 ?
                    model.Select(x => ((decimal?)x.Smartphones * 100) / total["Smartphones"]).ToList() :
                    totalZeroList;

                tablet = tabletsTotal.HasValue && total["Tablets"] > 0 ?
                    model.Select(x => ((decimal?)x.Tablets * 100) / total["Tablets"]).ToList() :
                    totalZeroList;

                others = othersTotal.HasValue && total["Others"] > 0 ?
                    model.Select(x => ((decimal?)x.Others * 100) / total["Others"]).ToList() :
                    totalZeroList;

                suspicious = suspiciousTotal.HasValue && total["Suspicious"] > 0 ?
                    model.Select(x => ((decimal?)x.Suspicious * 100) / total["Suspicious"]).ToList() :
                    totalZeroList;
            }
            else
            {
                desktop = model.Select(x => (decimal?)x.Desktops).ToList();
                smartphone = model.Select(x => (decimal?)x.Smartphones).ToList();
                tablet = model.Select(x => (decimal?)x.Tablets).ToList();
                others = model.Select(x => (decimal?)x.Others).ToList();
                suspicious = model.Select(x => (decimal?)x.Suspicious).ToList();
            }

            // These labels match the dictionary keys read above.
            var desktopSerie = new ChartSerieModel(desktop, "Desktops");
            var smartSerie = new ChartSerieModel(smartphone, "Smartphones");
            var tabletSerie = new ChartSerieModel(tablet, "Tablets");
            var othersSerie = new ChartSerieModel(others, "Others");
            var suspiciousSerie = new ChartSerieModel(suspicious, "Suspicious");

            return new List<ChartSerieModel> { desktopSerie, smartSerie, tabletSerie, othersSerie, suspiciousSerie };
        }

        /// <summary>
        /// Always returns exactly 24 models, for hours 0 to 23, even when an hour has no metrics,
        /// in which case the setters get empty lists. Metrics with any other IdDayPartType, or with
        /// an hour outside 0 to 23, are ignored.
        /// </summary>
        public static IEnumerable<DaypartsModel> GetDayPartsList(IEnumerable<DayPartsMetrics> metricsDayparts)
        {
            // Both queries are deferred, so each pass of the loop runs the filter and sort over
            // metricsDayparts again. The source must be enumerable more than once, and a full run
            // reads it 48 times.
            var weekMetricsDayparts = metricsDayparts.Where(x => x.IdDayPartType == 1).OrderBy(x => x.HourDay);
            var weekendMetricsDayparts = metricsDayparts.Where(x => x.IdDayPartType == 2).OrderBy(x => x.HourDay);

            var dayparts = new List<DaypartsModel>();

            for (int i = 0; i <= 23; i++)
            {
                // Rows with IdDayPartType 1 feed WeekList and rows with 2 feed WeekendList, each
                // through the same five per-device setters.
                var daypart = new DaypartsModel(i);

                var weekDayPart = weekMetricsDayparts.Where(x => x.HourDay == i).ToList();
                var weekendDayPart = weekendMetricsDayparts.Where(x => x.HourDay == i).ToList();

                daypart.WeekList.SetDayPartDesktop(weekDayPart);
                daypart.WeekList.SetDayPartSmartphone(weekDayPart);
                daypart.WeekList.SetDayPartTablet(weekDayPart);
                daypart.WeekList.SetDayPartOthers(weekDayPart);
                daypart.WeekList.SetDayPartSuspicious(weekDayPart);

                daypart.WeekendList.SetDayPartDesktop(weekendDayPart);
                daypart.WeekendList.SetDayPartSmartphone(weekendDayPart);
                daypart.WeekendList.SetDayPartTablet(weekendDayPart);
                daypart.WeekendList.SetDayPartOthers(weekendDayPart);
                daypart.WeekendList.SetDayPartSuspicious(weekendDayPart);

                dayparts.Add(daypart);
            }

            return dayparts;
        }

        /// <summary>
        /// Sums unique browsers per device id into a dictionary whose keys are the names
        /// GetUniqueBrowserSeries looks up. A device with no metrics gets no key, which that method
        /// handles the same way as a zero total.
        /// </summary>
        public static Dictionary<string, Int64?> GetUniqueBrowserDevices(IEnumerable<DayPartsMetrics> metricsDayParts)
        {
            var metricsGroup = metricsDayParts.GroupBy(a => a.IdDeviceType)
                .Select(x => new
                {
                    IdDevice = x.Key,
                    Total = x.Sum(w => w.UniqueBrowsers)
                }).ToList();

            var ubSum = new Dictionary<string, Int64?>();

            metricsGroup.ToList().ForEach(b =>
            {
                // Each id is compared with the GetHashCode of a DevicesType member, which for an
                // enum is derived from its underlying value. Any id that none of the five members
                // match is stored under "Null", so two such ids make Add throw on the repeated
                // key.
                ubSum.Add(
                    b.IdDevice == DevicesType.Desktop.GetHashCode() ? "Desktops" :
                    b.IdDevice == DevicesType.Smartphone.GetHashCode() ? "Smartphones" :
                    b.IdDevice == DevicesType.Tablet.GetHashCode() ? "Tablets" :
                    b.IdDevice == DevicesType.Others.GetHashCode() ? "Others" :
                    b.IdDevice == DevicesType.Suspicious.GetHashCode() ? "Suspicious" :
                    "Null",
                    b.Total
                );
            });

            return ubSum;
        }

        /// <summary>
        /// Changes the items of model in place and returns the same list. Each count is divided by
        /// 5 when isWeek is true and by 2 otherwise, so 100 becomes 20 or 50. A null count becomes
        /// 0 instead of staying null.
        /// </summary>
        public static List<DaypartsDevices> GetUniqueBrowserMedia(List<DaypartsDevices> model, bool isWeek)
        {
            var weekLength = isWeek ? 5 : 2;

            foreach (var item in model)
            {
                item.Desktops = item.Desktops != null ? item.Desktops / weekLength : 0;
                item.Smartphones = item.Smartphones != null ? item.Smartphones / weekLength : 0;
                item.Tablets = item.Tablets != null ? item.Tablets / weekLength : 0;
                item.Others = item.Others != null ? item.Others / weekLength : 0;
                item.Suspicious = item.Suspicious != null ? item.Suspicious / weekLength : 0;
            }

            return model;
        }

        /// <summary>
        /// Each hour adds six rows in a fixed order: page views, unique browsers and sessions, each
        /// as a week row followed by a weekend row. The 24 hours from GetDayPartsList give 144
        /// rows.
        /// </summary>
        public static List<DaypartsExcel> GetDaypartsExcel(List<DaypartsModel> model)
        {
            var excel = new List<DaypartsExcel>();

            foreach (var item in model)
            {
                excel.AddRange(GetExcelDaypartsPageViews(item));
                excel.AddRange(GetExcelDaypartsUniqueBrowsers(item));
                excel.AddRange(GetExcelDaypartsSessions(item));
            }

            return excel;
        }

        private static List<DaypartsExcel> GetExcelDaypartsPageViews(DaypartsModel model)
        {
            return new List<DaypartsExcel>
            {
                GetExcelDaypartsDevices(model, model.WeekList.PageViews, MetricType.PageViews, true),
                GetExcelDaypartsDevices(model, model.WeekendList.PageViews, MetricType.PageViews, false)
            };
        }

        private static List<DaypartsExcel> GetExcelDaypartsUniqueBrowsers(DaypartsModel model)
        {
            return new List<DaypartsExcel>
            {
                GetExcelDaypartsDevices(model, model.WeekList.UniqueBrowsers, MetricType.UniqueBrowsers, true),
                GetExcelDaypartsDevices(model, model.WeekendList.UniqueBrowsers, MetricType.UniqueBrowsers, false)
            };
        }

        private static List<DaypartsExcel> GetExcelDaypartsSessions(DaypartsModel model)
        {
            return new List<DaypartsExcel>
            {
                GetExcelDaypartsDevices(model, model.WeekList.Sessions, MetricType.Sessions, true),
                GetExcelDaypartsDevices(model, model.WeekendList.Sessions, MetricType.Sessions, false)
            };
        }

        /// <summary>
        /// Null device counts are written as 0, so the rows never carry nulls. The metric is
        /// written as its enum name, and the week flag as the label "Semana" or "Final de Semana".
        /// </summary>
        private static DaypartsExcel GetExcelDaypartsDevices(DaypartsModel model, DaypartsDevices devices, MetricType metric, bool isWeek)
        {
            return new DaypartsExcel
            {
                Hour = model.Hour,
                Desktops = devices.Desktops.GetValueOrDefault(),
                Smartphones = devices.Smartphones.GetValueOrDefault(),
                Tablets = devices.Tablets.GetValueOrDefault(),
                Others = devices.Others.GetValueOrDefault(),
                Suspicious = devices.Suspicious.GetValueOrDefault(),
                Metric = metric.ToString(),
                WeekOrWeekend = isWeek ? "Semana" : "Final de Semana"
            };
        }
    }
}
