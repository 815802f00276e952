/*
 * Page views, unique browsers and sessions for the day given by DateTag.
 */
using System;

namespace Entities._Shared
{
    public class DailyModel
    {
        public DateTime DateTag { get; set; }
        public long PageViews { get; set; }
        public long UniqueBrowsers { get; set; }
        public long Sessions { get; set; }
    }
}
