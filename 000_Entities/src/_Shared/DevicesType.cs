/*
 * Values 1 to 6; DaypartsList reads values 2 to 6, never All.
 */
namespace Entities._Shared
{
    public enum DevicesType
    {
        All = 1,
        Desktop = 2,
        Smartphone = 3,
        Tablet = 4,
        Others = 5,
        Suspicious = 6
    }
}
