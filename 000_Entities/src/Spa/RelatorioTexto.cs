/*
 * Plain data holder with a nullable own id, three required int ids to other records, and two text
 * fields, Texto and Descricao.
 */
namespace Entities.Spa
{
    public class RelatorioTexto
    {
        public int? IdRelatorioTexto { get; set; }
        public int IdRelatorioItem { get; set; }
        public int IdCirculacao { get; set; }
        public int IdResultado { get; set; }
        public string Texto { get; set; }
        public string Descricao { get; set; }
    }
}
