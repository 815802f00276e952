/*
 * Exposes one GET endpoint, system, that returns the Sistema records fetched by SistemaServices,
 * with cross-origin calls allowed from any origin, header and method.
 */
using Entities._Shared;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;
using Services.Area;

namespace REST.MediaPlanner.Controllers.Area
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class SistemaController : ApiController
    {
        private readonly SistemaServices _sistemaService;
        

        /// <summary>
        /// Web API creates a controller per request, so a new service object is built for every
        /// call.
        /// </summary>
        public SistemaController()
        {
            _sistemaService = new SistemaServices();
        }

        [HttpGet, Route("system")]
        public async Task<IEnumerable<Sistema>> Get()
        {
            return await _sistemaService.GetAll();

        }
    }
}
