/*
 * Names a company id; DaldeTor has the fixed value 47.
 */
namespace Entities._Enum
{
    public enum CompanyEnum
    {
        DaldeTor = 47
    }
}
