/*
 * Counts per device group; each one is nullable and starts null until a DaypartsList setter fills
 * it.
 */
namespace Entities._Shared
{
    public class DaypartsDevices
    {
        public long? Desktops { get; set; }
        public long? Smartphones { get; set; }
        public long? Tablets { get; set; }
        public long? Others { get; set; }
        public long? Suspicious { get; set; }
    }
}
