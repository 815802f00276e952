/*
 * Serves menu topics through one MenuServices instance. GETs return all topics or those for one
 * profile id. POSTs create or update a topic and turn the service's message string into an
 * ApiResult. Here the status is chosen by substring tests rather than an exact match.
 */
using Entities._Shared;
using REST.Cysatix.Infrastructure;
using REST.MediaPlanner.ViewModels;
using Services.Menu;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using  System.Web.Http;
using System.Web.Http.Cors;

namespace REST.MediaPlanner.Controllers.Menu
{
	[EnableCors(origins: "*", headers: "*", methods: "*")]
	public class MenuController : ApiController
    {
        private readonly MenuServices _menuServices;

        public MenuController()
        {
            _menuServices = new MenuServices();
        }

        [HttpGet, Route("menu")]
        public async Task<IEnumerable<MenuTopics>> Get()
        {
            return await _menuServices.GetAll();
        }

        /// <summary>
        /// idProfile comes from the path, so menu/3 asks for the topics of profile 3, while the
        /// bare menu route is served by Get.
        /// </summary>
        [HttpGet, Route("menu/{idProfile}")]
        public async Task<IEnumerable<MenuTopics>> GetProfile([FromUri]int idProfile)
        {
            return await _menuServices.GetByProfile(idProfile);
        }

        [HttpPost, Route("menu/createtopic")]
        public async Task<ApiResult<string>> CreateMenuTopic([FromBody]MenuProfileArea Menu)
        {
            var result = await _menuServices.CreateMenuTopic(Menu);

            // "sucesso" is tested first, so a text that contains both words is still OK. Every
            // other text ends up BadRequest, whether or not it contains "Erro".
            if(result.Contains("sucesso"))
                return  ApiResultFactory<string>.Builder(HttpStatusCode.OK, result);
            if (result.Contains("Erro"))
                return ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, result);

            return ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, result);
        }

        [HttpPost, Route("menu/updatetopic")]
        public async Task<ApiResult<string>> UpdateMenuTopic([FromBody]MenuProfileArea menu)
        {
            var result = await _menuServices.UpdateMenuTopic(menu);

            if (result.Contains("sucesso"))
                return ApiResultFactory<string>.Builder(HttpStatusCode.OK, result);
            if (result.Contains("Erro"))
                return ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, result);

            return ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, result);
        }
    }
}
