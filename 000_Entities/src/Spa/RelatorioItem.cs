/*
 * A report item with an id, a description and an Ordem position.
 */
namespace Entities.Spa
{
    public class RelatorioItem
    {
        public int IdRelatorioItem { get; set; }
        public string Descricao { get; set; }
        public int Ordem { get; set; }
    }
}
