/*
 * Lists three database choices.
 */
namespace Entities
{
    /// <summary>
    /// With no explicit values these are WORDS = 0, WEB = 1 and CYSATIX = 2, so reordering the
    /// members changes their numbers.
    /// </summary>
    public enum DataBase
    {
        WORDS,
        WEB,
        CYSATIX
    }
}
