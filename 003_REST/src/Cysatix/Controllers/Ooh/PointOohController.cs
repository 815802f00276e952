/*
 * Lists OOH points for the vehicle described by a PointOohVehicle bound from the query string. The
 * service result goes back in an ApiResult with OK when it has items and NotAcceptable when it is
 * empty.
 */
using Entities.Ooh;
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
    /// Controller CRUD completo de Points.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class PointOohController : ApiController
    {
        #region [ Field ]

        private PointOohServices _pointOohServices;

        #endregion [ Field ]

        #region [ Constructor ]

        public PointOohController()
        {
            // Created once per controller instance; Get is the only user.
            _pointOohServices = new PointOohServices();
        }

        #endregion [ Constructor ]

        #region [ Get ]

        /// <summary>
        /// Método ApiResult<IEnumerable<PointOoh>> buscar pontos pelos parâmetros PointOohVehicle.
        /// </summary>
        /// <param name="filter">Objeto PointOohVehicle.</param>
        public ApiResult<IEnumerable<PointOoh>> Get([FromUri]PointOohVehicle filter)
        {
            var model = _pointOohServices.Get(filter);
            // An empty sequence is still returned as the payload; only the status code changes to
            // NotAcceptable.
            if (model.Count() > 0)
                return ApiResultFactory<IEnumerable<PointOoh>>.Builder(HttpStatusCode.OK, model);
            else
                return ApiResultFactory<IEnumerable<PointOoh>>.Builder(HttpStatusCode.NotAcceptable, model);
        }

        #endregion [ Get ]
    }
}
