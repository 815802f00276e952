/*
 * Circulation lookup entry with an integer id and a description.
 */
namespace Entities.Spa
{
    public class Circulacao
    {
        public int IdCirculacao { get; set; }
        public string Descricao { get; set; }
    }
}
