/*
 * Returns the scheduled points of a campaign. Get binds a FilterScheduleOoh from the query string
 * and Post binds one from the body with a compressed response; both delegate to
 * ScheduleOohServices. Results are wrapped in an ApiResult with OK when at least one point is
 * found and NotAcceptable when none are, and the sequence is always returned as the payload.
 */
using Entities.Ooh;
using REST.Cysatix.Filters;
using REST.Cysatix.Infrastructure;
using REST.MediaPlanner.ViewModels;
using Services.Ooh;
using System.Collections.Generic;
using System.Net;
using System.Web.Http;
using System.Linq;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Ooh
{
    /// <summary>
    /// Controller CRUD completo de ScheduleOoh.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ScheduleOohController : ApiController
    {
        #region [ Field ]

        private ScheduleOohServices _scheduleOohServices;

        #endregion [ Field ]

        #region [ Constructor ]

        public ScheduleOohController()
        {
            // Built per controller instance, so each request queries through its own service.
            _scheduleOohServices = new ScheduleOohServices();
        }

        #endregion [ Constructor ]

        #region [ Get ]

        /// <summary>
        /// Método ApiResult<IEnumerable<ScheduleOoh>> buscar todos os pontos da campanha.
        /// </summary>
        /// <param name="filter">Filter.</param>
        public ApiResult<IEnumerable<ScheduleOoh>> Get([FromUri]FilterScheduleOoh filter)
        {
            var model = _scheduleOohServices.Get(filter);
            // An empty result is not an error response: the empty list is still sent, marked
            // NotAcceptable.
            if (model.Count() > 0)
                return ApiResultFactory<IEnumerable<ScheduleOoh>>.Builder(HttpStatusCode.OK, model);
            else
                return ApiResultFactory<IEnumerable<ScheduleOoh>>.Builder(HttpStatusCode.NotAcceptable, model);
        }

        #endregion [ Get ]

        #region [ Post ]

        /// <summary>
        /// Método ApiResult<IEnumerable<ScheduleOoh>> buscar pontos da campanha conforme o filtro.
        /// </summary>
        /// <param name="filter">Filter.</param>
        [DeflateCompression]
        public ApiResult<IEnumerable<ScheduleOoh>> Post([FromBody]FilterScheduleOoh filter)
        {
            // Same rule as Get, with the filter read from the request body instead of the URL.
            var model = _scheduleOohServices.Post(filter);
            // For example, a filter matching five points gives OK with five items, and a filter
            // matching none gives NotAcceptable with an empty list.
            if (model.Count() > 0)
                return ApiResultFactory<IEnumerable<ScheduleOoh>>.Builder(HttpStatusCode.OK, model);
            else
                return ApiResultFactory<IEnumerable<ScheduleOoh>>.Builder(HttpStatusCode.NotAcceptable, model);
        }

        #endregion [ Post ]
    }
}
