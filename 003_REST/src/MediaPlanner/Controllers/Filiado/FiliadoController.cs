/*
 * Exposes read-only endpoints for affiliated advertisers under filiado/anunciante/, delegating to
 * FiliadoServices. One returns the full list, compressed; the other looks up details for a Filiado
 * sent in the body.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities.Filiado;
using REST.Cysatix.Filters;
using REST.Cysatix.Infrastructure;
using REST.MediaPlanner.ViewModels;
using Services.Filiado;

namespace REST.MediaPlanner.Controllers.Filiado
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class FiliadoController : ApiController
    {
        private readonly FiliadoServices _filiadoServices;

        public FiliadoController()
        {
            _filiadoServices = new FiliadoServices();
        }

        [HttpGet]
        [Route("filiado/anunciante/getall")]
        [DeflateCompression]
        public async Task<IEnumerable<Entities.Filiado.Filiado>> Get()
        {
            return await _filiadoServices.GetAll();
        }

        [HttpPost]
        [Route("filiado/anunciante/details")]
        public async Task<ApiResult<Entities.Filiado.Filiado>> Details([FromBody] Entities.Filiado.Filiado filiado)
        {
            var result = await _filiadoServices.Details(filiado);
            // A null result is answered with BadRequest and a null payload; anything else is
            // answered with OK and the entity.
            if (result == null)
            {
                return ApiResultFactory<Entities.Filiado.Filiado>.Builder(HttpStatusCode.BadRequest, null);
            }
            else
            {
                return ApiResultFactory<Entities.Filiado.Filiado>.Builder(HttpStatusCode.OK, result);
            }
        }
    }
}
