/*
 * One row holding a string Editora and three float fields, headed by property name if exported
 * through CreateDataTable.
 */
namespace REST.MediaPlanner.ViewModels
{
    public class ExportWebRevenueVM
    {

        public string Editora { get; set; }

        public float Contribuicao { get; set; }

        public float HoraHomem { get; set; }

        public float Total { get; set; }
    }
}
