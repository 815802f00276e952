/*
 * Describes one committee with an unsigned id, its president, an agency, a name, a description and
 * a definition, all as text.
 */
namespace Entities
{
    public class ComitesEspecialistas
    {
        public ulong Id { get; set; }
        public string Presidente { get; set; }
        public string Agencia { get; set; }
        public string Comite { get; set; }
        public string DescricaoComite { get; set; }
        public string DefinicaoComite { get; set; }
    }
}
