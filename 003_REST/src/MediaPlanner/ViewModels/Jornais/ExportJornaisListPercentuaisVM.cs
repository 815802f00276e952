/*
 * Follows the grand-total row shape but pairs each of its three long figures with a double percent
 * field.
 */
namespace REST.MediaPlanner.ViewModels.Jornais
{
    public class ExportJornaisListPercentuaisVM
    {
        public string aba { get; set; }
        public string descricao { get; set; }
        public long domingo { get; set; }
        public double domingoPercent { get; set; }
        public long mediaSegSab { get; set; }
        public double segSabPercent { get; set; }
        public long mediaSegDom { get; set; }
        public double segDomPercent { get; set; }
    }
}
