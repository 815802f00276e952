/*
 * Status values that are not contiguous: 3, 4, then 7 to 11; any other number has no name.
 */
namespace Entities._Enum
{
    public enum StatusCampanhaOOHEnum
    {
        Veiculo = 3,
        EmTratativa = 4,
        VeiculoEnviouAprovacao = 7,
        CampanhaRecusadaVeiculoContratado = 8,
        ApenasVeiculoEnviouAprovacao = 9,
        VeiculoEnviouReprovacao = 10,
        CampanhaAprovadaVeiculoContratado = 11
    }
}
