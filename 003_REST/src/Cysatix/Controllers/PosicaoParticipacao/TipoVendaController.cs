/*
 * Returns the TipoVenda list, typed from Entities._Shared, exactly as TipoVendaServices.Get yields
 * it. The service is built in the constructor, once per controller instance.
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
    public class TipoVendaController : ApiController
    {
        private TipoVendaServices _tipoVendaServices;
        public TipoVendaController()
        {
            _tipoVendaServices = new TipoVendaServices();
        }

        [DeflateCompression]
        public IEnumerable<TipoVenda> Get()
        {
            return _tipoVendaServices.Get();
        }
    }
}
