/*
 * Serves the board of directors pages through one service object, in three groups. The presidency
 * is read and saved as a single record. The agencies-and-advertisers members and the vehicles
 * members are each lists with list, save and delete endpoints. A separate route returns the list
 * of presidents. Every action awaits a single service call. List and save share a route and differ
 * by verb, and delete is a POST whose path ends in the record id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities;
using Services;

namespace REST.MediaPlanner.Controllers
{
	/// <summary>
	/// Any origin, header and method is accepted for every action in this controller.
	/// </summary>
	[EnableCors("*", "*", "*")]
	public class IntranetConselhoDiretorController : ApiController
	{
		private readonly IntranetConselhoDiretorServices _intranetConselhoDiretorServices;

		public IntranetConselhoDiretorController()
		{
			// One service instance, created per controller, backs all three sections of this
			// controller within a request.
			_intranetConselhoDiretorServices = new IntranetConselhoDiretorServices();
		}

        #region PRESIDENCIA
        [HttpGet]
        [Route("intranet/institucional/conselhoDiretor/presidencia")]
        public async Task<ConselhoDiretorPresidencia> GetConselhoDiretorPresidencia()
        {
            // This getter returns one object rather than a collection, unlike the getters for the
            // other sections.
            return await _intranetConselhoDiretorServices.GetConselhoDiretorPresidencia();
        }

        [HttpPost]
        [Route("intranet/institucional/conselhoDiretor/presidencia")]
        public async Task<ConselhoDiretorPresidencia> SaveConselhoDiretorPresidencia(ConselhoDiretorPresidencia conselhoDiretorPresidencia)
        {
            // The value produced by the service call is awaited but not used. The response is the
            // object bound from the request body, returned after the save completes.
            await _intranetConselhoDiretorServices.SaveConselhoDiretorPresidencia(conselhoDiretorPresidencia);

            return conselhoDiretorPresidencia;
        }
        #endregion

        #region AGENCIAS E ANUNCIANTES
        [HttpGet]
		[Route("intranet/institucional/conselhoDiretor/agenciasAnunciantes")]
		public async Task<IEnumerable<ConselhoDiretorAgenciasAnunciantes>> GetConselhoDiretorAgenciasAnunciantes()
		{
            return await _intranetConselhoDiretorServices.GetConselhoDiretorAgenciasAnunciantes();
        }

        [HttpPost]
        [Route("intranet/institucional/conselhoDiretor/agenciasAnunciantes")]
        public async Task<ConselhoDiretorAgenciasAnunciantes> SaveConselhoDiretorAgenciasAnunciantes(
            ConselhoDiretorAgenciasAnunciantes conselhoDiretorAgenciasAnunciantes)
        {
            // Unlike the presidency save, this returns the entity produced by the service.
            return await _intranetConselhoDiretorServices.SaveConselhoDiretorAgenciasAnunciantes(conselhoDiretorAgenciasAnunciantes);
        }

        [HttpPost]
        [Route("intranet/institucional/conselhoDiretor/agenciasAnunciantes/{conselhoDiretorAgenciasAnunciantesId}")]
        public async Task<int> DeleteConselhoDiretorAgenciasAnunciantes(
            int conselhoDiretorAgenciasAnunciantesId)
        {
            // The response is the id taken from the route, returned once the awaited delete has
            // finished.
            await _intranetConselhoDiretorServices.DeleteConselhoDiretorAgenciasAnunciantes(conselhoDiretorAgenciasAnunciantesId);

            return conselhoDiretorAgenciasAnunciantesId;
        }

        /// <summary>
        /// The vehicles endpoints repeat the agencies pattern: GET and POST share this route, and
        /// delete appends the id to it.
        /// </summary>
        [HttpGet]
        [Route("intranet/institucional/conselhoDiretor/veiculos")]
        public async Task<IEnumerable<ConselhoDiretorVeiculos>> GetConselhoDiretorVeiculos()
        {
            return await _intranetConselhoDiretorServices.GetConselhoDiretorVeiculos();
        }

        [HttpPost]
        [Route("intranet/institucional/conselhoDiretor/veiculos")]
        public async Task<ConselhoDiretorVeiculos> SaveConselhoDiretorVeiculos(
            ConselhoDiretorVeiculos conselhoDiretorVeiculos)
        {
            return await _intranetConselhoDiretorServices.SaveConselhoDiretorVeiculos(conselhoDiretorVeiculos);
        }

        [HttpPost]
        [Route("intranet/institucional/conselhoDiretor/veiculos/{conselhoDiretorVeiculosId}")]
        public async Task<int> DeleteConselhoDiretorVeiculos(
            int conselhoDiretorVeiculosId)
        {
            await _intranetConselhoDiretorServices.DeleteConselhoDiretorVeiculos(conselhoDiretorVeiculosId);

            // As with the other deletes, the caller gets back the id it supplied.
            return conselhoDiretorVeiculosId;
        }
        #endregion

        [HttpGet]
        [Route("intranet/institucional/relacaoDePresidentes")]
        public async Task<IEnumerable<ConselhoDiretorPresidencia>> GetRelacaoDePresidentes()
        {
            // This route sits outside the conselhoDiretor prefix. It returns a collection of the
            // same ConselhoDiretorPresidencia type that the presidency getter returns as a single
            // object.
            return await _intranetConselhoDiretorServices.GetRelacaoDePresidentes();
        }
    }
}
