/*
 * Exposes the Comunicados records as a Web API resource. The list, save and delete actions each
 * await one call on an IntranetComunicadosServices instance and return its result without further
 * checks or mapping. CORS allows any origin, header and method.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities;
using REST.Cysatix.Infrastructure;
using Services;

namespace REST.MediaPlanner.Controllers
{
    /// <summary>
    /// IntranetComunicados Controller
    /// </summary>
    [EnableCors("*", "*", "*")]
    public class IntranetComunicadosController : ApiController
    {
        /// <summary>
        /// Set once in the constructor. Web API builds a new controller for each request by
        /// default, so this instance is not shared between requests.
        /// </summary>
        private readonly IntranetComunicadosServices _intranetComunicadosServices;

        /// <summary>
        /// IntranetComunicados Controller.
        /// </summary>
        public IntranetComunicadosController()
        {
            _intranetComunicadosServices = new IntranetComunicadosServices();
        }

        /// <summary>
        /// Lista comunicados.
        /// </summary>
        /// <returns>comunicados</returns>
        [HttpGet]
        [Route("intranet/institucional/comunicados")]
        public async Task<IEnumerable<Comunicados>> GetComunicados()
        {
            var comunicados = await _intranetComunicadosServices.GetComunicados();
            return comunicados;
        }

        /// <summary>
        /// Adiciona um item ao comunicado.
        /// </summary>
        /// <param name="comunicados"></param>
        /// <returns>item salvo.</returns>
        [HttpPost]
        [Route("intranet/institucional/comunicados")]
        public async Task<Comunicados> SaveComunicados(Comunicados comunicados)
        {
            // The posted body is forwarded as is. Whatever the service returns is sent back as the
            // saved item.
            var item = await _intranetComunicadosServices.SaveComunicados(comunicados);
            return item;
        }

        /// <summary>
        /// Remove um comunicado pela Id.
        /// </summary>
        /// <param name="comunicadosId"></param>
        /// <returns>comunicadosId</returns>
        [HttpPost]
        [Route("intranet/institucional/comunicados/{comunicadosId}")]
        public async Task<int> DeleteComunicados(int comunicadosId)
        {
            // Deletion is a POST on the id route, so it is kept apart from the list/save route.
            // The incoming id is returned unchanged once the awaited call finishes without
            // throwing.
            await _intranetComunicadosServices.DeleteComunicados(comunicadosId);
            return comunicadosId;
        }
    }
}
