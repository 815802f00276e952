/*
 * Profile ids with a gap: no member has 4 or 5, and Fornecedor is 6.
 */
namespace Entities._Enum
{
    public enum ProfileEnum
    {
        Administrador = 1,
        Auditor = 2,
        Veiculo = 3,
        Fornecedor = 6
    }
}
