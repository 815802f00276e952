/*
 * One hour's figures split into separate WeekList and WeekendList totals, both created empty by
 * their initializers.
 */
namespace Entities._Shared
{
    public class DaypartsModel
    {
        public DaypartsModel(int hour)
        {
            Hour = hour;
        }

        public int Hour { get; set; }
        public DaypartsList WeekList { get; set; } = new DaypartsList();
        public DaypartsList WeekendList { get; set; } = new DaypartsList();
    }
}
