/*
 * Builds a chart model from daily metric rows, adding three series (page impressions, unique
 * browsers, sessions) in that order, each holding one value per row in input order.
 */
using System.Collections.Generic;
using System.Linq;
using Entities._Shared;

namespace Services.Helpers
{
    public static class DailyHelper
    {
        public static ChartModel GetMetricsChart(string title, string div, List<string> dayList, IEnumerable<DailyModel> model)
        {
            var chart = new ChartModel
            {
                Title = title,
                Div = div,
                DaysList = dayList
            };
            // The series are appended after the title, div and day list are set, keeping the fixed
            // three-series order.
            chart.SeriesList.AddRange(GetDailyMetricsSeries(model));
            return chart;
        }

        /// <summary>
        /// Members are read through dynamic binding, so a row lacking PageViews, UniqueBrowsers or
        /// Sessions fails at run time, not compile time; the sequence is enumerated once per
        /// metric.
        /// </summary>
        private static List<ChartSerieModel> GetDailyMetricsSeries(IEnumerable<dynamic> model)
        {
            var impressions = model.Select(x => (decimal?)x.PageViews).ToList();
            var uniqueBrowsers = model.Select(x => (decimal?)x.UniqueBrowsers).ToList();
            var sessions = model.Select(x => (decimal?)x.Sessions).ToList();

            var serieImpressions = new ChartSerieModel(impressions, "Page Impressions");
            var serieUniqueBrowsers = new ChartSerieModel(uniqueBrowsers, "Unique Browsers");
            var serieSessions = new ChartSerieModel(sessions, "Sessions");
            return new List<ChartSerieModel> { serieImpressions, serieUniqueBrowsers, serieSessions };
        }
    }
}
