/*
 * Serves the assembly minutes records over HTTP through three endpoints: list, save and delete.
 * Each endpoint awaits exactly one call on the service object held by the controller and passes
 * its outcome back to the client.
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
	[EnableCors("*", "*", "*")]
	public class IntranetAtasDasAssembleiasController : ApiController
	{
		private readonly IntranetAtasDasAssembleiasServices _intranetAtasDasAssembleiasServices;

		public IntranetAtasDasAssembleiasController()
		{
			// The service is created with new in the constructor. Web API builds a controller for
			// each request, so each request also gets its own service instance.
			_intranetAtasDasAssembleiasServices = new IntranetAtasDasAssembleiasServices();
		}

		[HttpGet]
		[Route("intranet/institucional/atas")]
		public async Task<IEnumerable<AtasDasAssembleias>> GetAtasDasAssembleias()
		{
			return await _intranetAtasDasAssembleiasServices.GetAtasDasAssembleias();
		}
		
		[HttpPost]
		[Route("intranet/institucional/atas")]
		public async Task<AtasDasAssembleias> SaveAtasDasAssembleias(
			AtasDasAssembleias atas)
		{
			return await _intranetAtasDasAssembleiasServices.SaveAtasDasAssembleias(atas);
		}

		[HttpPost]
		[Route("intranet/institucional/atas/{atasId}")]
		public async Task<int> DeleteAtasDasAssembleias(
			int atasId)
		{
			// Delete is routed as a POST with the id in the path. Once the awaited delete
			// finishes, the action returns the same id the caller sent, not a value from the
			// service.
			await _intranetAtasDasAssembleiasServices.DeleteAtasDasAssembleias(atasId);

			return atasId;
		}
    }
}
