/*
 * Holds one Responsavel contact as five plain text fields, with no validation.
 */
namespace Entities.Associe
{
    public class Responsavel
    {
        public string Titulo { get; set; }
        public string Nome { get; set; }
        public string Cargo { get; set; }
        public string Email { get; set; }
        public string Telefone { get; set; }
    }
}
