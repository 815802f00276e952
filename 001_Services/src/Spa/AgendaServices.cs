using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Entities.Spa;
using Repository.Spa;

namespace Services.Spa
{
    public class AgendaServices
    {
        private readonly AgendaRepository _agendaRepository;
        public AgendaServices()
        {
            _agendaRepository = new AgendaRepository();
        }

        /// <summary>
        /// The auditors holding agenda entries (every auditor when canAgendar, else only
        /// idUsuario), each with its settings and entries; each entry's opinion gets its member.
        /// Loads the users, settings and members in one batch each, as ParecerServices does.
        /// </summary>
        public async Task<IEnumerable<Usuario>> GetAgendamentoList(int idUsuario, bool canAgendar)
        {
            var agendaAuditores = (await _agendaRepository.GetAgendaAuditorList(idUsuario, canAgendar)).ToList();
            if (!agendaAuditores.Any())
                return new List<Usuario>();

            var idUsuarios = agendaAuditores.Select(x => x.IdUsuario).Distinct();
            var idFiliados = agendaAuditores.Select(x => x.Parecer.IdFiliado).Distinct();

            var usuarioList = await _agendaRepository.GetUsuarioList(idUsuarios);
            var usuarioConfigList = await _agendaRepository.GetUsuarioConfigList(idUsuarios);
            var filiadoList = await _agendaRepository.GetFiliadoList(idFiliados);

            foreach (var agenda in agendaAuditores)
            {
                agenda.Parecer.Filiado = filiadoList.FirstOrDefault(x => x.IdFiliado == agenda.Parecer.IdFiliado);
            }

            foreach (var usuario in usuarioList)
            {
                usuario.UsuarioConfig = usuarioConfigList.FirstOrDefault(x => x.IdUsuario == usuario.IdUsuario);
                usuario.Agenda = agendaAuditores.Where(x => x.IdUsuario == usuario.IdUsuario).ToList();
            }

            return usuarioList;
        }
    }
}
