/*
 * One row keyed by descricaoTipoFormato, descricaoTipoVenda and periodo. It holds seven long
 * fields, domingo through sabado, plus the long figures mediaSegSab and mediaSegDom.
 */
namespace REST.MediaPlanner.ViewModels.Jornais
{
    public class ExportJornaisListVendasVM
    {
        public string descricaoTipoFormato { get; set; }
        public string descricaoTipoVenda { get; set; }
        public string periodo { get; set; }
        public long domingo { get; set; }
        public long segunda { get; set; }
        public long terca { get; set; }
        public long quarta { get; set; }
        public long quinta { get; set; }
        public long sexta { get; set; }
        public long sabado { get; set; }
        public long mediaSegSab { get; set; }
        public long mediaSegDom { get; set; }
    }

}
