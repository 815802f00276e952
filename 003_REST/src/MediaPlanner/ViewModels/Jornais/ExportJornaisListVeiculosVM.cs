/*
 * One row per veiculo, with a diasDaSemana string and the same three long figures as the
 * grand-total row.
 */
namespace REST.MediaPlanner.ViewModels.Jornais
{
    public class ExportJornaisListVeiculosVM
    {
        public string veiculo { get; set; }
        public string diasDaSemana { get; set; }
        public long domingo { get; set; }
        public long mediaSegSab { get; set; }
        public long mediaSegDom { get; set; }
    }
}
