/*
 * Holds one board member by unsigned id, name, agency or advertiser, and email.
 */
namespace Entities
{
    public class ConselhoDiretorAgenciasAnunciantes
    {
        public ulong Id { get; set; }
        public string Nome { get; set; }
        public string AgenciaAnunciante { get; set; }
        public string Email { get; set; }
    }
}
