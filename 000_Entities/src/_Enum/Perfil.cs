/*
 * Its only member is Administrador = 1, the same value ProfileEnum gives it.
 */
namespace Entities._Enum
{
    public enum Perfil
    {
        Administrador = 1
    }
}
