/*
 * Affiliate with an id, a name and an optional circulation id that may be null.
 */
namespace Entities.Spa
{
    public class Filiado
    {
        public int IdFiliado { get; set; }
        public string Nome { get; set; }
        public int? IdCirculacao { get; set; }
    }
}
