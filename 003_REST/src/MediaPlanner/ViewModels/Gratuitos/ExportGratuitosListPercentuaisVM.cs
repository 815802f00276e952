/*
 * The grand-total row shape with a double percentDistribuicao added beside the long distribuicao.
 */
namespace REST.MediaPlanner.ViewModels.Gratuitos
{
    public class ExportGratuitosListPercentuaisVM
    {
        public string descricaoTipoPonto { get; set; }

        public long distribuicao { get; set; }

        public double percentDistribuicao { get; set; }
    }
}
