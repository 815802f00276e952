/*
 * Performs OOH login. Get binds a FilterLogIn from the query string and Post binds one from the
 * body with a compressed response. Both ask LogInOohServices for the matching UserOoh and wrap it
 * in an ApiResult: OK when a user comes back, NotAcceptable with a null payload otherwise.
 */
using Entities.Ooh;
using REST.MediaPlanner.ViewModels;
using Services.Ooh;
using System.Net;
using System.Web.Http;
using Entities._Shared;
using REST.Cysatix.Filters;
using REST.Cysatix.Infrastructure;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Ooh
{
    /// <summary>
    /// Controller CRUD completo de UserOoh.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class LogInOohController : ApiController
    {
        #region [ Field ]

        private LogInOohServices _logInOohServices;

        #endregion [ Field ]

        #region [ Constructor ]

        public LogInOohController()
        {
            // Each controller instance builds its own service, so no login state is kept here
            // between requests.
            _logInOohServices = new LogInOohServices();
        }

        #endregion [ Constructor ]

        #region [ Get ]

        /// <summary>
        /// Método ApiResult<UserOoh> é efetuado o login.
        /// </summary>
        /// <param name="filter">Objeto FilterLogIn.</param>
        public ApiResult<UserOoh> Get([FromUri]FilterLogIn filter)
        {
            var model = _logInOohServices.Get(filter);
            // The only check is for null. Any non-null user is returned in full as the payload.
            if (model != null)
                return ApiResultFactory<UserOoh>.Builder(HttpStatusCode.OK, model);
            else
                return ApiResultFactory<UserOoh>.Builder(HttpStatusCode.NotAcceptable, model);
        }

        #endregion [ Get ]

        #region [ Post ]

        /// <summary>
        /// Método ApiResult<UserOoh> é efetuado o login.
        /// </summary>
        /// <param name="filter">Objeto FilterLogIn.</param>
        [DeflateCompression]
        public ApiResult<UserOoh> Post([FromBody]FilterLogIn filter)
        {
            // Same mapping as Get. The credentials travel in the request body instead of the URL,
            // and the response passes through DeflateCompression.
            var model = _logInOohServices.Post(filter);
            if (model != null)
                return ApiResultFactory<UserOoh>.Builder(HttpStatusCode.OK, model);
            else
                return ApiResultFactory<UserOoh>.Builder(HttpStatusCode.NotAcceptable, model);
        }

        #endregion [ Post ]
    }
}
