using Services.CodigosOp;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities._Enum;
using REST.Cysatix.Infrastructure;
using System.Collections.Generic;
using Entities._Shared;
using Entities.Ooh;
using REST.Cysatix.Filters;

namespace REST.Cysatix.Controllers.Ooh
{
    /// <summary>
    /// Controller CRUD completo de CodigosOpPainelController.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class CodigosOpPainelController : ApiController
    {
        #region [ Field ]

        private CodigosOpPainelServices _codigosOpPainelServices;

        #endregion [ Field ]

        #region [ Constructor ]

        /// <summary>
        /// A new CodigosOpPainelServices is built for each request.
        /// </summary>
        public CodigosOpPainelController()
        {
            // Campanhas is a POST because the User comes in the body. CampanhaOp is a GET with the
            // campaign id in the route. CodigosOpUpdate is a POST with the id in the route and the
            // list in the body. The service's bool is returned unchanged.
            _codigosOpPainelServices = new CodigosOpPainelServices();
        }

        #endregion [ Constructor ]

        #region [ Get ]        

        /// <summary>
        /// Método IEnumerable<FollowUp> buscar campanhas por User.
        /// </summary>
        /// <param name="user">User.</param>
        /// <returns>IEnumerable<FollowUp></returns>
        [DeflateCompression]
        [HttpPost]
        public async Task<IEnumerable<FollowUp>> Campanhas([FromBody]User user)
            => await _codigosOpPainelServices.Campanhas(user);

        #endregion [ Get ]

        #region [ Put ]

        /// <summary>
        /// Método CampanhaOp em que traz campanhas por Id campanha.
        /// </summary>
        /// <param name="idCampanha">Id campanha.</param>
        [DeflateCompression]
        [HttpGet]
        [Route("ooh/CodigosOpPainel/CampanhaOp/{idCampanha}")]
        public async Task<IEnumerable<CampanhaOp>> CampanhaOp([FromUri]int idCampanha)
            => await _codigosOpPainelServices.CampanhaOp(idCampanha);

        /// <summary>
        /// Método CodigosOpUpdate em que atualiza algum campo distinto de campanha por Id campanha.
        /// </summary>
        /// <param name="idCampanha">Id campanha.</param>
        /// <param name="campanhaOps">List<CampanhaOp></param>
        [DeflateCompression]
        [HttpPost]
        [Route("ooh/CodigosOpPainel/Update/{idCampanha}")]
        public async Task<bool> CodigosOpUpdate([FromUri]int idCampanha, [FromBody]IEnumerable<CampanhaOp> campanhaOps)
            => await _codigosOpPainelServices.CodigosOpUpdate(idCampanha, campanhaOps);

        #endregion [ Put ]
    }
}
