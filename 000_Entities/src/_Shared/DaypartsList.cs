/*
 * Sums DayPartsMetrics rows into three DaypartsDevices, one each for page views, unique browsers
 * and sessions. Each of the five setters filters the given rows by one DevicesType, then writes
 * that device's slot in all three totals; the All type has no setter. The setters touch separate
 * slots, so they can be called in any order, but a call with matching rows overwrites its slot
 * instead of adding to it.
 */
using System.Collections.Generic;
using System.Linq;

namespace Entities._Shared
{
    /// <summary>A device with no rows for the hour keeps null counts, which the charts and the sheet read as no data.</summary>
    public class DaypartsList
    {
        public DaypartsDevices PageViews { get; set; } = new DaypartsDevices();
        public DaypartsDevices UniqueBrowsers { get; set; } = new DaypartsDevices();
        public DaypartsDevices Sessions { get; set; } = new DaypartsDevices();

        public void SetDayPartDesktop(List<DayPartsMetrics> metrics)
        {
            // A null list makes Where throw. Example: rows (Desktop, 10 views), (Desktop, 5 views)
            // and (Tablet, 7 views) give PageViews.Desktops = 15; the tablet row is ignored here.
            var rows = metrics.Where(x => x.IdDeviceType == (int)DevicesType.Desktop).ToList();
            // Returning early on no rows leaves the slot untouched, so it stays null, or keeps the
            // value of an earlier call, instead of becoming zero.
            if (!rows.Any()) return;
            // Enumerable.Sum over long values runs checked, so a total past long.MaxValue throws
            // OverflowException.
            PageViews.Desktops = rows.Sum(x => x.PageViews);
            UniqueBrowsers.Desktops = rows.Sum(x => x.UniqueBrowsers);
            Sessions.Desktops = rows.Sum(x => x.Sessions);
        }

        public void SetDayPartSmartphone(List<DayPartsMetrics> metrics)
        {
            var rows = metrics.Where(x => x.IdDeviceType == (int)DevicesType.Smartphone).ToList();
            if (!rows.Any()) return;
            PageViews.Smartphones = rows.Sum(x => x.PageViews);
            UniqueBrowsers.Smartphones = rows.Sum(x => x.UniqueBrowsers);
            Sessions.Smartphones = rows.Sum(x => x.Sessions);
        }

        public void SetDayPartTablet(List<DayPartsMetrics> metrics)
        {
            var rows = metrics.Where(x => x.IdDeviceType == (int)DevicesType.Tablet).ToList();
            if (!rows.Any()) return;
            PageViews.Tablets = rows.Sum(x => x.PageViews);
            UniqueBrowsers.Tablets = rows.Sum(x => x.UniqueBrowsers);
            Sessions.Tablets = rows.Sum(x => x.Sessions);
        }

        public void SetDayPartOthers(List<DayPartsMetrics> metrics)
        {
            var rows = metrics.Where(x => x.IdDeviceType == (int)DevicesType.Others).ToList();
            if (!rows.Any()) return;
            PageViews.Others = rows.Sum(x => x.PageViews);
            UniqueBrowsers.Others = rows.Sum(x => x.UniqueBrowsers);
            Sessions.Others = rows.Sum(x => x.Sessions);
        }

        public void SetDayPartSuspicious(List<DayPartsMetrics> metrics)
        {
            var rows = metrics.Where(x => x.IdDeviceType == (int)DevicesType.Suspicious).ToList();
            if (!rows.Any()) return;
            PageViews.Suspicious = rows.Sum(x => x.PageViews);
            UniqueBrowsers.Suspicious = rows.Sum(x => x.UniqueBrowsers);
            Sessions.Suspicious = rows.Sum(x => x.Sessions);
        }
    }
}
