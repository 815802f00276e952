/*
 * Lists, creates, updates and deletes Web records by forwarding each route to one WebServices
 * instance. Every action returns the service's result unchanged.
 */
using REST.MediaPlanner.Controllers;
using Quavomex = REST.Cysatix;
using Entities._Shared;
using Services.Web;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.Http.Cors;
using System.Security.Claims;

namespace REST.MediaPlanner.Controllers.Web
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class WebController : ApiController
    {
        readonly WebServices _webService;
        public WebController()
        {
            _webService = new WebServices();
        }

        [HttpGet]
        [Route("web")]
        public async Task<IEnumerable<Entities._Shared.Web>> Get()
        {
            return await _webService.GetAll();
        }

        [HttpPost]
        [Route("web/create")]
        public async Task<bool> CreateWeb([FromBody] Entities._Shared.Web web)
        {
            return await _webService.Create(web);
        }

        [HttpPost]
        [Route("web/update")]
        public async Task<bool> UpdateWeb([FromBody] Entities._Shared.Web web)
        {
            return await _webService.Update(web);
        }

        [HttpPost]
        [Route("web/delete/{codigo}")]
        public async Task<bool> Post([FromUri] int codigo)
        {
            return await _webService.Delete(codigo);
        }
    }
}
