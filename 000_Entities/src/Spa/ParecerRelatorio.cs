/*
 * One report section of a Parecer: the RelatorioItem it comes from, its description and text, an
 * Ordem position and a Modelo string.
 */
namespace Entities.Spa
{
    public class ParecerRelatorio
    {
        public int IdParecerRelatorio { get; set; }
        public int IdParecer { get; set; }
        public int IdRelatorioItem { get; set; }
        public string Descricao { get; set; }
        public string Texto { get; set; }
        public int Ordem { get; set; }
        public string Modelo { get; set; }
    }
}
