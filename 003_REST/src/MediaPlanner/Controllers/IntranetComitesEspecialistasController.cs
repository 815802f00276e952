/*
 * Publishes list, save and delete endpoints for the specialist committees. Each action forwards to
 * one method of a service object that the controller creates for itself. List and save share one
 * route and are told apart by the HTTP verb. Delete adds the record id as a path segment.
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
	/// The three asterisks let any origin, any header and any method reach every action in this
	/// controller.
	/// </summary>
	[EnableCors("*", "*", "*")]
	public class IntranetComitesEspecialistasController : ApiController
	{
		private readonly IntranetComitesEspecialistasServices _intranetComitesEspecialistasServices;

		public IntranetComitesEspecialistasController()
		{
			_intranetComitesEspecialistasServices = new IntranetComitesEspecialistasServices();
		}

		[HttpGet]
		[Route("intranet/institucional/comitesEspecialistas")]
		public async Task<IEnumerable<ComitesEspecialistas>> GetComitesEspecialistas()
		{
			return await _intranetComitesEspecialistasServices.GetComitesEspecialistas();
		}

		[HttpPost]
		[Route("intranet/institucional/comitesEspecialistas")]
		public async Task<ComitesEspecialistas> SaveComitesEspecialistas(
			ComitesEspecialistas comitesEspecialistas)
		{
			// The posted body is handed to the service, and the response is the entity the service
			// returns, not the bound input object.
			return await _intranetComitesEspecialistasServices.SaveComitesEspecialistas(comitesEspecialistas);
		}

		[HttpPost]
		[Route("intranet/institucional/comitesEspecialistas/{comitesEspecialistasId}")]
		public async Task<int> DeleteComitesEspecialistas(
			int comitesEspecialistasId)
		{
			// The id comes from the route template segment of the same name. It is echoed back
			// after the awaited delete completes.
			await _intranetComitesEspecialistasServices.DeleteComitesEspecialistas(comitesEspecialistasId);

			return comitesEspecialistasId;
		}
	}
}
