/*
 * Serves a GET endpoint that returns the Categoria list from CategoriaServices.Get unchanged; Web
 * API creates a controller for each request, so each request also gets a new CategoriaServices
 * instance.
 */
using Entities.PosicaoParticipacao;
using REST.Cysatix.Filters;
using Services.PosicaoParticipacao;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.PosicaoParticipacao
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class CategoriaController : ApiController
    {
        private CategoriaServices _categoriaServices;
        public CategoriaController()
        {
            _categoriaServices = new CategoriaServices();
        }

        [DeflateCompression]
        public IEnumerable<Categoria> Get()
        {
            return _categoriaServices.Get();
        }
    }
}
