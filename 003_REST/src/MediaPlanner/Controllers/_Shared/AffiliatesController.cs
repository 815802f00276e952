using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities;
using Services._Shared;

namespace REST.MediaPlanner.Controllers._Shared
{
    /// <summary>
    /// Affiliates Controller
    /// </summary>
    [EnableCors("*", "*", "*")]
    public class AffiliatesController : ApiController
    {
        private readonly AffiliateServices _affiliateServices;

        /// <summary>
        /// Affiliates Controller.
        /// </summary>
        public AffiliatesController()
        {
            // The controller is per-request, so this service is too.
            _affiliateServices = new AffiliateServices();
        }


        /// <summary>
        /// Retorna os afiliados do usuario.
        /// </summary>
        /// <param name="id">Id do usuario</param>
        /// <returns>Retorna os afiliados do usuario.</returns>
        [HttpGet]
        [Route("affiliates/{id}")]
        public async Task<IEnumerable<KeyValuePair<int, string>>> GetAffiliates([FromUri] int id)
        {
            // This action matches a single segment after affiliates/. The two-segment form is
            // routed to the overload below.
            var affiliates = await _affiliateServices.GetAffiliates(id);
            return affiliates;
        }


        /// <summary>
        /// Retorna os afiliados do usuario para o anunciante.
        /// </summary>
        /// <param name="id">Id do usuario</param>
        /// <param name="idAnunciante"></param>
        /// <returns>Retorna os afiliados do usuario para o anunciante.</returns>
        [HttpGet]
        [Route("affiliates/{id}/{idAnunciante}")]
        public async Task<IEnumerable<KeyValuePair<int, string>>> GetAffiliates([FromUri] int id, [FromUri] int idAnunciante)
        {
            // Both ids are bound from route segments, and both go to the two-argument service
            // overload.
            var affiliates = await _affiliateServices.GetAffiliates(id, idAnunciante);
            return affiliates;
        }
    }
}
