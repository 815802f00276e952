/*
 * Keeps three people in fixed slots in one row: Presidente, Vice1 and Vice2.
 */
namespace Entities
{
    /// <summary>
    /// Each slot has a name, agency or advertiser, and email, and Vigencia is free text; Id is an
    /// int, unlike the ulong ids of the sibling board types.
    /// </summary>
    public class ConselhoDiretorPresidencia
    {
        public int Id { get; set; }
        public string PresidenteNome { get; set; }
        public string PresidenteAgenciaAnunciante { get; set; }
        public string PresidenteEmail { get; set; }
        public string Vice1Nome { get; set; }
        public string Vice1AgenciaAnunciante { get; set; }
        public string Vice1Email { get; set; }
        public string Vice2Nome { get; set; }
        public string Vice2AgenciaAnunciante { get; set; }
        public string Vice2Email { get; set; }
        public string Vigencia { get; set; }
    }
}
