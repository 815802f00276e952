/*
 * Five members with values 1 to 5; the default value 0 matches none of them.
 */
namespace Entities._Enum
{
    public enum InvalidadoEnum
    {
        PorDuplicidade = 1,
        PorTempoOp = 2,
        PorSemana = 3,
        PorHorario = 4,
        PorAtraso = 5
    }
}
