/*
 * One row per veiculo, with text periodicidade and diasDaSemana fields and a long distribuicao
 * value.
 */
namespace REST.MediaPlanner.ViewModels.Gratuitos
{
    public class ExportGratuitosListVeiculosVM
    {
        public string veiculo { get; set; }
        public string periodicidade { get; set; }
        public string diasDaSemana { get; set; }

        public long distribuicao { get; set; }
    }

}
