/*
 * Lists all users and updates a user's profile through one UsersServices instance. The update
 * turns the service's message into an ApiResult.
 */
using System;
using Quavomex = REST.Cysatix;
using Entities._Shared;
using Services.Users;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.Http.Cors;
using System.Security.Claims;
using System.Net;
using REST.MediaPlanner.ViewModels;

namespace REST.MediaPlanner.Controllers.Users
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class UsersController : ApiController
    {
        readonly UsersServices _usersService;
        public UsersController()
        {
            _usersService = new UsersServices();
        }

        [HttpGet]
        [Route("users")]
        public async Task<IEnumerable<Entities._Shared.User>> Get()
        {
            return await _usersService.GetAll();
        }

        [HttpPost]
        [Route("users/UpdateProfile")]
        public async Task<ApiResult<string>> UpdateProfile([FromBody] Entities._Shared.User user)
        {
            string result = await _usersService.Update(user);

            // Only the exact success message yields OK. Any other message, such as a validation
            // error, is returned with BadRequest, and the text is kept as the payload either way.
            switch (result)
            {
                case "Perfil atualizado com sucesso":
                    return Quavomex.Infrastructure.ApiResultFactory<string>.Builder(HttpStatusCode.OK, result);
                default:
                    return Quavomex.Infrastructure.ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, result);
            }
        }
    }
}
