/*
 * One agenda slot for a user from Inicio to Fim, tied to a Parecer both by IdParecer and by an
 * object reference; nothing keeps the two in step.
 */
using System;

namespace Entities.Spa
{
    public class AgendaAuditor
    {
        public int IdAgendaAuditor { get; set; }
        public int IdParecer { get; set; }
        public int IdUsuario { get; set; }
        public DateTime Inicio { get; set; }
        public DateTime Fim { get; set; }
        public Parecer Parecer { get; set; }
    }
}
