/*
 * One row with text aba and descricao fields and three long figures: domingo, mediaSegSab and
 * mediaSegDom.
 */
namespace REST.MediaPlanner.ViewModels.Jornais
{
    public class ExportJornaisGrandTotalVM
    {
        public string aba { get; set; }
        public string descricao { get; set; }

        public long domingo { get; set; }

        public long mediaSegSab { get; set; }

        public long mediaSegDom { get; set; }
    }
}
