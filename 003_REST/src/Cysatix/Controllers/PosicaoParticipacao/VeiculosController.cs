/*
 * Serves GET with the Veiculos list from VeiculosServices.Get, passed through without filtering.
 * Each controller instance, and so each request, constructs its own VeiculosServices.
 */
using Services.PosicaoParticipacao;
using Entities.PosicaoParticipacao;
using System.Collections.Generic;
using System.Web.Http;
using REST.Cysatix.Filters;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.PosicaoParticipacao
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class VeiculosController : ApiController
    {
        private VeiculosServices _veiculosServices;
        public VeiculosController()
        {
            _veiculosServices = new VeiculosServices();
        }

        [DeflateCompression]
        public IEnumerable<Veiculos> Get()
        {
            return _veiculosServices.Get();
        }
    }
}
