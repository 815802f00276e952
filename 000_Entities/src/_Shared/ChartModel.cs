/*
 * Chart title, Div, percent flag and day labels; SeriesList starts empty, so series can be added
 * without a null check, but DaysList starts null.
 */
using System.Collections.Generic;

namespace Entities._Shared
{
    public class ChartModel
    {
        public string Title { get; set; }
        public string Div { get; set; }
        public bool IsPercent { get; set; }
        public List<string> DaysList { get; set; }
        public List<ChartSerieModel> SeriesList { get; set; } = new List<ChartSerieModel>();
    }
}
