/*
 * Per-user settings keyed by IdUsuario: a colour string and four boolean flags, each set on its
 * own, with no logic here.
 */
namespace Entities.Spa
{
    public class UsuarioConfig
    {
        public int IdUsuarioConfig { get; set; }
        public int IdUsuario { get; set; }
        public string Cor { get; set; }
        public bool Agendar { get; set; }
        public bool Elaborar { get; set; }
        public bool Aprovar { get; set; }
        public bool Manutencao { get; set; }
    }
}
