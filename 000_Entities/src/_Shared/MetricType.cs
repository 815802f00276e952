/*
 * Three metrics with implicit values 0, 1 and 2, unlike the enums here that start at 1.
 */
namespace Entities._Shared
{
    public enum MetricType
    {
        PageViews,
        UniqueBrowsers,
        Sessions
    }
}
