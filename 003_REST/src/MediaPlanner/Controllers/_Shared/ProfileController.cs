/*
 * Serves profile management over Web API, with each action awaiting one call on a ProfileServices
 * instance built in the constructor. The read actions return the service data as is. The write
 * actions (create, update, delete, area association and its removal) receive a status string and
 * wrap it in an ApiResult through ApiResultFactory. The HTTP status comes from an exact comparison
 * with one fixed success message per action: a match gives OK, and any other string gives
 * BadRequest with that same text as the payload. CORS allows any origin, header and method.
 */
using Entities._Shared;
using REST.Cysatix.Infrastructure;
using Services._Shared;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.MediaPlanner.Controllers._Shared
{
    [EnableCors("*", "*", "*")]
    public class ProfileController : ApiController
    {
        private readonly ProfileServices _profileServices;

        public ProfileController()
        {
            _profileServices = new ProfileServices();
        }

        [HttpGet]
        [Route("profile")]
        public async Task<IEnumerable<KeyValuePair<int, string>>> ObterPerfis()
        {
            var response = await _profileServices.ObterPerfis();

            return response;
        }

        [HttpGet]
        [Route("profile/getall")]
        public async Task<IEnumerable<Profile>> Get()
        {
            var response = await _profileServices.GetAll();

            return response;
        }

        [HttpPost]
        [Route("profile/create")]
        public async Task<ViewModels.ApiResult<string>> CreateProfile([FromBody] Profile profile)
        {
            // The result depends on the exact text. "Perfil criado com sucesso" yields OK, while
            // the same words with different casing or a trailing period fall to BadRequest.
            var response = await _profileServices.Create(profile);

            switch (response)
            {
                case "Perfil criado com sucesso":
                    return ApiResultFactory<string>.Builder(HttpStatusCode.OK, response);

                default:
                    // Service messages other than the success text, including error descriptions,
                    // are passed to the caller unchanged with a 400 status.
                    return ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, response);
            }
        }

        [HttpPost]
        [Route("profile/update")]
        public async Task<ViewModels.ApiResult<string>> UpdateProfile([FromBody] Profile profile)
        {
            var response = await _profileServices.Update(profile);

            switch (response)
            {
                case "Perfil alterado com sucesso":
                    return ApiResultFactory<string>.Builder(HttpStatusCode.OK, response);

                default:
                    return ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, response);
            }
        }

        /// <summary>
        /// The route has no id segment, so the simple int idProfile is bound from the query string,
        /// for example profile/delete/?idProfile=5.
        /// </summary>
        [HttpPost]
        [Route("profile/delete/")]
        public async Task<ViewModels.ApiResult<string>> Post(int idProfile)
        {
            var response = await _profileServices.Post(idProfile);

            switch (response)
            {
                case "Perfil apagado com sucesso":
                    return ApiResultFactory<string>.Builder(HttpStatusCode.OK, response);

                default:
                    return ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, response);
            }
        }

        /// <summary>
        /// This overloads CreateProfile by parameter type. The distinct route, not the method name,
        /// decides which action a request reaches.
        /// </summary>
        [HttpPost]
        [Route("profile/profilearea")]
        public async Task<ViewModels.ApiResult<string>> CreateProfile([FromBody] ProfilesArea profilearea)
        {
            var response = await _profileServices.CreateProfileArea(profilearea);

            switch (response)
            {
                case "Perfil associado com sucesso":
                    return ApiResultFactory<string>.Builder(HttpStatusCode.OK, response);

                default:
                    return ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, response);
            }
        }

        /// <summary>
        /// Both ids are taken from the route segments, so a request must supply both to match this
        /// action.
        /// </summary>
        [HttpPost]
        [Route("profile/deleteassoc/{idParent}/{idMenuTopic}")]
        public async Task<ViewModels.ApiResult<string>> DeleteProfileArea([FromUri] int idParent, int idMenuTopic)
        {
            var response = await _profileServices.DeleteProfileArea(idParent, idMenuTopic);

            switch (response)
            {
                // This reuses the profile delete success message. The same OK text is therefore
                // returned both for removing a profile and for removing an area association.
                case "Perfil apagado com sucesso":
                    return ApiResultFactory<string>.Builder(HttpStatusCode.OK, response);

                default:
                    return ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, response);
            }
        }
    }
}
