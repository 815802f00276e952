/*
 * Pairs an integer tipo veiculo id with its description.
 */
namespace Entities.Gratuitos
{
    public class TipoVeiculo
    {
        public int idTipoVeiculo { get; set; }
        public string descricaoTipoVeiculo { get; set; }
    }
}
