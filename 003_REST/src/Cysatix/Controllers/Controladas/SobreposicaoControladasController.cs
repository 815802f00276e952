/*
 * Takes a filter object from the POST body and returns the overlap rows that the Sobreposicao
 * service computes for it. The DeflateCompression attribute is applied to the response.
 */
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities._Shared;
using REST.Cysatix.Filters;
using Services.Controladas;

namespace REST.Cysatix.Controllers.Controladas
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class SobreposicaoControladasController : ApiController
    {
        /// <summary>
        /// Each controller instance creates its own service object in the constructor.
        /// </summary>
        private SobreposicaoServices _sobreposicaoServices = null;
        public SobreposicaoControladasController()
        {
            _sobreposicaoServices = new SobreposicaoServices();
        }

        [DeflateCompression]
        public IEnumerable<Sobreposicao> Post([FromBody]Filtros filtros)
        {
            return _sobreposicaoServices.Post(filtros);
        }
    }
}
