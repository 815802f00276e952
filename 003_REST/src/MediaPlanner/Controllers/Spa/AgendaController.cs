/*
 * Turns the scheduling data that AgendaServices returns for a user into a flat list of calendar
 * events, one per agenda entry, each colored with its auditor's configured color and marked
 * editable.
 */
using Entities.Spa;
using REST.MediaPlanner.ViewModels.Spa;
using Services.Spa;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.MediaPlanner.Controllers.Spa
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class AgendaController : ApiController
    {
        private readonly AgendaServices _agendaServices;

        public AgendaController()
        {
            _agendaServices = new AgendaServices();
        }

        // GET: api/Agenda
        [HttpGet, Route("agenda/{idUsuario}/{canAgendar}")]
        public async Task<IEnumerable<EventVM>> GetAgendamentoList(int idUsuario, bool canAgendar)
        {
            // Starting from an empty list means the endpoint returns an empty array, never null,
            // when the service gives null or no users.
            var eventList = new List<EventVM>();
            var resultado = await _agendaServices.GetAgendamentoList(idUsuario, canAgendar);
            if(resultado != null && resultado.Count() > 0)
            {
                foreach (var usuario in resultado)
                {
                    // Users without a UsuarioConfig are skipped because the event color is read
                    // from it; for example, two users, one configured with three agenda entries
                    // and one unconfigured, yield exactly three events.
                    if(usuario.UsuarioConfig != null)
                        eventList.AddRange(usuario.Agenda.Select(x => new EventVM
                        {
                            Id = x.Parecer.IdParecer,
                            Title = x.Parecer.Filiado.Nome,
                            Start = x.Inicio,
                            End = x.Fim,
                            Editable = true,
                            Color = usuario.UsuarioConfig.Cor,
                            TextColor = "white",
                            IdAuditor = usuario.IdUsuario,
                            Auditor = usuario.Nome,
                            IdAgendaAuditor = x.IdAgendaAuditor
                        }));
                }
            }
            return eventList;
        }
    }
}
