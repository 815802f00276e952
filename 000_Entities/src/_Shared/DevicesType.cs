namespace Entities._Shared
{
    public enum DevicesType
    {
        All = 0,
        Desktop = 1,
        Smartphone = 2,
        Tablet = 3,
        Others = 4,
        Suspicious = 5
    }
}
