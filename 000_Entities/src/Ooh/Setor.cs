/*
 * A Setor entry with an integer id, a description and an Ativo flag.
 */
namespace Entities.Ooh
{
    public class Setor
    {
        public int IdSetor { get; set; }
        public string Descricao { get; set; }
        public bool Ativo { get; set; }
    }
}
