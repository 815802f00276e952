/*
 * The grand-total row shape with a double percentCirculacao added beside circulacao.
 */
namespace REST.MediaPlanner.ViewModels.Revistas
{
    public class ExportRevistasListPercentuaisVM
    {
        public string descricao { get; set; }
        public long circulacao { get; set; }
        public double percentCirculacao { get; set; }
    }
}
