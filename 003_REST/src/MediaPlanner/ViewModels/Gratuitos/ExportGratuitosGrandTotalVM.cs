/*
 * One grand-total row: a descricaoTipoPonto string and a long distribuicao value.
 */
namespace REST.MediaPlanner.ViewModels.Gratuitos
{
    public class ExportGratuitosGrandTotalVM
    {
        public string descricaoTipoPonto { get; set; }
        public long distribuicao { get; set; }
    }
}
