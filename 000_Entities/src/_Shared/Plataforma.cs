/*
 * Three strings; even idPlataforma is text, not a number.
 */
namespace Entities._Shared
{
    public class Plataforma
    {
        public string idPlataforma { get; set; }
        public string descricaoPlataforma { get; set; }
        public string plataforma { get; set; }
    }
}
