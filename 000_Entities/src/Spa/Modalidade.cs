/*
 * Modalidade lookup entry with an integer id and a description.
 */
namespace Entities.Spa
{
    public class Modalidade
    {
        public int IdModalidade { get; set; }
        public string Descricao { get; set; }
    }
}
