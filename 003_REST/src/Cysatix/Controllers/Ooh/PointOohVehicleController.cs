/*
 * Returns the PointOohVehicle entries for one id, wrapped in an ApiResult. The status is OK when
 * the service finds at least one entry and NotAcceptable when it finds none.
 */
using Entities.Ooh;
using REST.Cysatix.Infrastructure;
using REST.MediaPlanner.ViewModels;
using Services.Ooh;
using System.Net;
using System.Web.Http;
using System.Linq;
using System.Web.Http.Cors;
using System.Collections.Generic;

namespace REST.Cysatix.Controllers.Ooh
{
    /// <summary>
    /// Controller CRUD completo de PointOohVehicle.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class PointOohVehicleController : ApiController
    {
        #region [ Field ]

        private PointOohVehicleServices _pointOohVehicleServices;

        #endregion [ Field ]

        #region [ Constructor ]

        public PointOohVehicleController()
        {
            // A fresh service is created for every controller instance, so nothing is shared
            // between calls.
            _pointOohVehicleServices = new PointOohVehicleServices();
        }

        #endregion [ Constructor ]

        #region [ Get ]

        /// <summary>
        /// Método ApiResult<IEnumerable<PointOohVehicle>> buscar veículos pelo Id.
        /// </summary>
        /// <param name="id">Id.</param>
        public ApiResult<IEnumerable<PointOohVehicle>> Get(int id)
        {
            var model = _pointOohVehicleServices.Get(id);
            // For example, an id with two matches gives OK and both entries; an id with no matches
            // gives NotAcceptable and an empty sequence.
            if (model.Count() > 0)
                return ApiResultFactory<IEnumerable<PointOohVehicle>>.Builder(HttpStatusCode.OK, model);
            else
                return ApiResultFactory<IEnumerable<PointOohVehicle>>.Builder(HttpStatusCode.NotAcceptable, model);
        }

        #endregion [ Get ]
    }
}
