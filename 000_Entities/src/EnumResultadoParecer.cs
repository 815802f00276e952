/*
 * Values start at 1, so default(EnumResultadoParecer) is 0 and matches neither member.
 */
namespace Entities
{
    public enum EnumResultadoParecer
    {
        Conforme = 1,
        NãoConforme = 2
    }
}
