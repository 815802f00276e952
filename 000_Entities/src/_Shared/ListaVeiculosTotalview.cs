/*
 * Row with idVeiculo and veiculo, the ids and descriptions of its format type, region and state, a
 * paisUf string and a float metrica.
 */
namespace Entities._Shared
{
    public class ListaVeiculosTotalview
    {
        public int idVeiculo { get; set; }
        public string veiculo { get; set; }
        public int idTipoFormato { get; set; }
        public string descricaoTipoFormato { get; set; }
        public int idRegiao { get; set; }
        public string descricaoRegiao { get; set; }
        public int idEstado { get; set; }
        public string descricaoEstado { get; set; }
        public string paisUf { get; set; }
        public float metrica { get; set; }
    }
}
