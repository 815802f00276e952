/*
 * Holds one board member tied to a Veiculo by unsigned id, with a name and an email.
 */
namespace Entities
{
    public class ConselhoDiretorVeiculos
    {
        public ulong Id { get; set; }
        public string Nome { get; set; }
        public string Veiculo { get; set; }
        public string Email { get; set; }
    }
}
