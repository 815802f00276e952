/*
 * Returns geolocated OOH points near the caller. Get binds FilterNearMe from the query string and
 * Post binds it from the body; both pass it to NearMeOohServices. The sequence is wrapped in an
 * ApiResult whose status is OK when at least one point comes back and NotAcceptable when none do.
 * The empty sequence is still returned in that case.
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
using Entities._Shared;

namespace REST.Cysatix.Controllers.Ooh
{
    /// <summary>
    /// Controller CRUD completo de NearMeOoh.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class NearMeOohController : ApiController
    {
        #region [ Field ]

        private NearMeOohServices _nearMeServices;

        #endregion [ Field ]

        #region [ Constructor ]

        public NearMeOohController()
        {
            // A new service per controller instance, so no results are cached across requests.
            _nearMeServices = new NearMeOohServices();
        }

        #endregion [ Constructor ]

        #region [ Get ]

        /// <summary>
        /// Método ApiResult<IEnumerable<NearMeOoh>> buscar perto de mim com os pontos GEOLOCALIZADOS.
        /// </summary>
        /// <param name="filter">Objeto FilterNearMe.</param>
        public ApiResult<IEnumerable<NearMeOoh>> Get([FromUri]FilterNearMe filter)
        {
            var model = _nearMeServices.Get(filter);
            // For example, three nearby points give OK with all three in the body, and zero points
            // give NotAcceptable with an empty list.
            if (model.Count() > 0)
                return ApiResultFactory<IEnumerable<NearMeOoh>>.Builder(HttpStatusCode.OK, model);
            else
                return ApiResultFactory<IEnumerable<NearMeOoh>>.Builder(HttpStatusCode.NotAcceptable, model);
        }

        #endregion [ Get ]

        #region [ Post ]

        /// <summary>
        /// Método ApiResult<IEnumerable<NearMeOoh>> buscar perto de mim com os pontos GEOLOCALIZADOS.
        /// </summary>
        /// <param name="filter">Objeto FilterNearMe.</param>
        [DeflateCompression]
        public ApiResult<IEnumerable<NearMeOoh>> Post([FromBody]FilterNearMe filter)
        {
            // Same logic as Get. Only the binding source differs, and the response is compressed
            // by DeflateCompression.
            var model = _nearMeServices.Post(filter);
            if (model.Count() > 0)
                return ApiResultFactory<IEnumerable<NearMeOoh>>.Builder(HttpStatusCode.OK, model);
            else
                return ApiResultFactory<IEnumerable<NearMeOoh>>.Builder(HttpStatusCode.NotAcceptable, model);
        }

        #endregion [ Post ]
    }
}
