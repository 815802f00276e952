/*
 * A user data holder that carries its UsuarioConfig and a list of AgendaAuditor entries beside
 * name, email and RG.
 */
using System.Collections.Generic;

namespace Entities.Spa
{
    public class Usuario
    {
        public int IdUsuario { get; set; }
        public string Nome { get; set; }
        public string Email { get; set; }
        public string RG { get; set; }
        public UsuarioConfig UsuarioConfig { get; set; }
        public List<AgendaAuditor> Agenda { get; set; }
    }
}
