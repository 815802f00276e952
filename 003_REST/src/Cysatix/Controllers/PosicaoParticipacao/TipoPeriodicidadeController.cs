/*
 * Serves GET with the TipoPeriodicidade list from TipoPeriodicidadeServices.Get. The entity type
 * comes from the shared Entities._Shared namespace instead of the PosicaoParticipacao one, and the
 * result passes through unchanged.
 */
using Entities._Shared;
using REST.Cysatix.Filters;
using Services.PosicaoParticipacao;
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.PosicaoParticipacao
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class TipoPeriodicidadeController : ApiController
    {
        private TipoPeriodicidadeServices _tipoPeriodicidadeServices;
        public TipoPeriodicidadeController()
        {
            _tipoPeriodicidadeServices = new TipoPeriodicidadeServices();
        }

        [DeflateCompression]
        public IEnumerable<TipoPeriodicidade> Get()
        {
            return _tipoPeriodicidadeServices.Get();
        }
    }
}
