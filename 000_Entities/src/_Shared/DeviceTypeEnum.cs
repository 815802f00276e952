/*
 * Its single member is Web = 1; it is separate from the DevicesType enum.
 */
namespace Entities._Shared
{
    public enum DeviceTypeEnum
    {
        Web = 1
    }
}
