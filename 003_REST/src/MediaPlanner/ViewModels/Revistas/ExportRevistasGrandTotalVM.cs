/*
 * One grand-total row: a descricao string and a long circulacao value.
 */
namespace REST.MediaPlanner.ViewModels.Revistas
{
    public class ExportRevistasGrandTotalVM
    {
        public string descricao { get; set; }
        public long circulacao { get; set; }
    }
}
