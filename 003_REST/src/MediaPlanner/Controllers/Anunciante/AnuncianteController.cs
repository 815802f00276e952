/*
 * Exposes advertiser endpoints on attribute routes under anunciante/, each delegating to
 * AnuncianteServices. The list endpoint returns the entities directly and compressed. The others
 * wrap their outcome in an ApiResult and choose OK or BadRequest from the service's answer. For
 * create, delete and update, the service returns a message, and only an exact match with the
 * expected success text counts as OK; any other text is passed back with BadRequest.
 */
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities.Anunciante;
using REST.Cysatix.Filters;
using REST.Cysatix.Infrastructure;
using REST.MediaPlanner.ViewModels;
using Services.Anunciante;

namespace REST.MediaPlanner.Controllers.Anunciante
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class AnuncianteController : ApiController
    {
        private readonly AnuncianteServices _anuncianteServices;

        public AnuncianteController()
        {
            _anuncianteServices = new AnuncianteServices();
        }

        [HttpGet]
        [Route("anunciante/getall")]
        [DeflateCompression]
        public async Task<IEnumerable<Entities.Anunciante.Anunciante>> Get()
        {
            return await _anuncianteServices.GetAll();
        }

        [HttpPost]
        [Route("anunciante/create")]
        public async Task<ApiResult<string>> CreateAnunciante([FromBody] Entities.Anunciante.Anunciante anunciante)
        {
            var resp = await _anuncianteServices.Create(anunciante);

            // The comparison is exact and case-sensitive, so any change to the service's success
            // wording turns every successful create into BadRequest.
            if (resp.Equals("Anunciante e Agências foram criados com sucesso!"))
            {
                return ApiResultFactory<string>.Builder(HttpStatusCode.OK, resp);
            }

            return ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, resp);
        }

        [HttpPost]
        [Route("anunciante/delete")]
        public async Task<ApiResult<string>> Delete([FromBody] int idAnunciante)
        {
            // idAnunciante binds from a bare JSON number in the body, such as 42, not from an
            // object holding it.
            string resp = await _anuncianteServices.Delete(idAnunciante);

            if (resp.Equals("Anunciante excluído com sucesso!"))
            {
                return ApiResultFactory<string>.Builder(HttpStatusCode.OK, resp);
            }

            return ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, resp);
        }

        [HttpPost]
        [Route("anunciante/details")]
        public async Task<ApiResult<Entities.Anunciante.Anunciante>> Details([FromBody] Entities.Anunciante.Anunciante anunciante)
        {
            var result = await _anuncianteServices.Details(anunciante);
            // A null result is the only failure signal, and it is answered with BadRequest and a
            // null payload.
            if (result == null)
            {
                return ApiResultFactory<Entities.Anunciante.Anunciante>.Builder(HttpStatusCode.BadRequest, null);
            }
            else
            {
                return ApiResultFactory<Entities.Anunciante.Anunciante>.Builder(HttpStatusCode.OK, result);
            }
        }

        [HttpPost]
        [Route("anunciante/update")]
        public async Task<ApiResult<string>> Update([FromBody] Entities.Anunciante.Anunciante anunciante)
        {
            var resp = await _anuncianteServices.Update(anunciante);

            // Like create, success depends on an exact match with the service's update message.
            if (resp.Equals("Anunciante e Agências foram alterados com sucesso!"))
            {
                return ApiResultFactory<string>.Builder(HttpStatusCode.OK, resp);
            }

            return ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, resp);
        }
    }
}
