/*
 * Circulation type with an integer id, a description and a plataforma string.
 */
namespace Entities.Revistas
{
    public class TipoCirculacao
    {
        public int idTipoCirculacao { get; set; }
        public string descricaoCirculacao { get; set; }
        public string plataforma { get; set; }
    }
}
