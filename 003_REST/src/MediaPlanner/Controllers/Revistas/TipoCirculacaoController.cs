/*
 * Returns magazine circulation types from TipoCirculacaoServices through one compressed GET.
 * Unlike the other controllers here the call is synchronous, so the request thread waits for the
 * service.
 */
using Entities.Revistas;
using REST.Cysatix.Filters;
using Services.Revistas;
using System.Collections.Generic;
using  System.Web.Http;
using System.Web.Http.Cors;

namespace REST.MediaPlanner.Controllers.Revistas
{
	[EnableCors(origins: "*", headers: "*", methods: "*")]
	public class TipoCirculacaoController : ApiController
    {
        private TipoCirculacaoServices _tipoCirculacaoServices;

        public TipoCirculacaoController()
        {
            _tipoCirculacaoServices = new TipoCirculacaoServices();
        }

        [HttpGet, DeflateCompression, Route("revistas/tipocirculacao")]
        public IEnumerable<TipoCirculacao> Get()
        {
            return _tipoCirculacaoServices.Get();
        }
    }
}
