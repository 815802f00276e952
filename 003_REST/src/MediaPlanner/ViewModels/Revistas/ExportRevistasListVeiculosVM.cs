/*
 * One row per veiculo, with its descricaoTipoPeriodicidade text and a long circulacao.
 */
namespace REST.MediaPlanner.ViewModels.Revistas
{
    public class ExportRevistasListVeiculosVM
    {
        public string veiculo { get; set; }
        public string descricaoTipoPeriodicidade { get; set; }

        public long circulacao { get; set; }
    }

}
