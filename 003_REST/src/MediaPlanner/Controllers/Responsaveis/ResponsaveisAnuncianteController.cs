/*
 * Manages advertiser responsibles through one ResponsaveisAnuncianteServices instance. A
 * compressed GET lists them by company and profile id taken from the path. Details looks one up
 * from a posted object, and Update saves a posted object. Both Details and Update wrap their
 * outcome in ApiResult and choose OK or BadRequest from the service's reply.
 */
using Entities.Responsaveis;
using REST.Cysatix.Filters;
using REST.Cysatix.Infrastructure;
using REST.MediaPlanner.ViewModels;
using Services.Responsaveis;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using  System.Web.Http;
using System.Web.Http.Cors;


namespace REST.MediaPlanner.Controllers.Responsaveis
{
	[EnableCors(origins: "*", headers: "*", methods: "*")]
	public class ResponsaveisAnuncianteController : ApiController
    {
        private readonly ResponsaveisAnuncianteServices _responsaveisAnuncianteServices;

        public ResponsaveisAnuncianteController()
        {
            _responsaveisAnuncianteServices = new ResponsaveisAnuncianteServices();
        }

        [HttpGet, Route("responsaveis/anunciante/getall/{idEmpresa}/{idPerfil}"), DeflateCompression]
        public async Task<IEnumerable<ResponsaveisAnunciante>> Get([FromUri]int idEmpresa, [FromUri] int idPerfil)
        {
            return await _responsaveisAnuncianteServices.GetAll(idEmpresa, idPerfil);
        }

        [HttpPost, Route("responsaveis/anunciante/details")]
        public async Task<ApiResult<ResponsaveisAnunciante>> Details([FromBody]ResponsaveisAnunciante anunciante)
        {
            // The parameter is overwritten with the service's result. A null reply therefore
            // yields BadRequest with a null payload rather than echoing the posted object back.
            anunciante = await _responsaveisAnuncianteServices.Details(anunciante);

            if (anunciante == null)
                return ApiResultFactory<ResponsaveisAnunciante>.Builder(HttpStatusCode.BadRequest, null);

            return ApiResultFactory<ResponsaveisAnunciante>.Builder(HttpStatusCode.OK, anunciante);
        }

        [HttpPost, Route("responsaveis/anunciante/update")]
        public async Task<ApiResult<string>> Update([FromBody]ResponsaveisAnunciante anunciante)
        {
            var result = await _responsaveisAnuncianteServices.Update(anunciante);

            // Only this exact text, including the trailing exclamation mark, counts as success,
            // and any other reply becomes BadRequest.
            return result.Equals("Destinatários atualizados com sucesso!") ? ApiResultFactory<string>.Builder(HttpStatusCode.OK, result) : ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, result);
        }
    }
}
