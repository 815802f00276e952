/*
 * Handles area endpoints by forwarding each request to one AreaServices instance created in the
 * constructor. Reads return the service's collections unchanged. Each write (create, update and
 * two deletes) gets back a message string from the service. The controller turns that string into
 * an ApiResult: OK only when the text equals that action's success message, and BadRequest for any
 * other text.
 */
using Entities._Shared;
using REST.Cysatix.Infrastructure;
using REST.MediaPlanner.ViewModels;
using Services.Area;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using  System.Web.Http;
using System.Web.Http.Cors;


namespace REST.MediaPlanner.Controllers.Area
{
	[EnableCors(origins: "*", headers: "*", methods: "*")]
	public class AreaController : ApiController
    {
        private readonly AreaServices _areaService;

        public AreaController()
        {
            _areaService = new AreaServices();
        }

        [HttpGet, Route("area")]
        public async Task<IEnumerable<MenuProfileArea>> Get()
        {
            return await _areaService.GetAll();
        }

        [HttpPost, Route("area/create")]
        public async Task<ApiResult<string>> CreateArea([FromBody]Entities._Shared.Area area)
        {
            var result = await _areaService.Create(area);

            // The match is exact and case-sensitive. A success text that differs by one character,
            // such as a missing accent on the first letter, is still returned as BadRequest.
            return result.Equals("Área criada com sucesso") ? ApiResultFactory<string>.Builder(HttpStatusCode.OK, result) : ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, result);
        }

        [HttpPost, Route("area/update")]
        public async Task<ApiResult<string>> UpdateArea([FromBody]Entities._Shared.Area area)
        {
            var result = await _areaService.Update(area);

            return result.Equals("Área atualizada com sucesso") ? ApiResultFactory<string>.Builder(HttpStatusCode.OK, result) : ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, result);
        }

        /// <summary>
        /// Deletes by area id alone through the service's Post method. The success text it expects
        /// is the same one DeleteArea checks for.
        /// </summary>
        [HttpPost, Route("area/delete/{idArea}")]
        public async Task<ApiResult<string>> Post([FromUri]int idArea)
        {
            var result = await _areaService.Post(idArea);

            return result.Equals("Área apagada com sucesso") ? ApiResultFactory<string>.Builder(HttpStatusCode.OK, result) : ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, result);
        }


        /// <summary>
        /// idParent has no FromUri attribute, but Web API still binds it from the route as a simple
        /// int. For example, area/deletearea/5/2 gives idArea 5 and idParent 2.
        /// </summary>
        [HttpPost, Route("area/deletearea/{idArea}/{idParent}")]
        public async Task<ApiResult<string>> DeleteArea([FromUri] int idArea,int idParent)
        {
            var result = await _areaService.DeleteAreaMenu(idArea, idParent);

            return result.Equals("Área apagada com sucesso") ? ApiResultFactory<string>.Builder(HttpStatusCode.OK, result) : ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, result);
        }

        [HttpGet, Route("area/profiles")]
        public async Task<IEnumerable<ProfilesArea>> GetAreaProfiles()
        {
            return  await _areaService.GetAreaProfiles();
        }
    }
}
