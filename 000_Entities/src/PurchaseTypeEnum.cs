/*
 * Three purchase actions numbered from 1, so the default value 0 names none of them.
 */
namespace Entities
{
    public enum PurchaseTypeEnum
    {
        New = 1,
        Update = 2,
        Cancel = 3
    }
}
