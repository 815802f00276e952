/*
 * Vehicle-type lookup endpoints. Get lists all types, Get with an id returns one type, and Post
 * filters types by the object in the request body. Put and Delete have empty bodies, so they
 * accept the call, change nothing, and reply with an empty success response. The data actions call
 * the same service object, which is created in the constructor.
 */
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities._Shared;
using Entities.Gratuitos;
using REST.Cysatix.Filters;
using Services.Gratuitos;

namespace REST.Cysatix.Controllers.Gratuitos
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class TipoVeiculoController : ApiController
    {
        private TipoVeiculoServices _tipoVeiculoServices = null;
        public TipoVeiculoController()
        {
            _tipoVeiculoServices = new TipoVeiculoServices();
        }
        [DeflateCompression]
        public IEnumerable<TipoVeiculo> Get()
        {
            return _tipoVeiculoServices.Get();
        }

        /// <summary>
        /// Selected instead of the parameterless Get when the request includes an id.
        /// </summary>
        [DeflateCompression]
        public TipoVeiculo Get(int id)
        {
            return _tipoVeiculoServices.Get(id);
        }

        [DeflateCompression]
        public IEnumerable<TipoVeiculo> Post([FromBody]Entities._Shared.Filtros filtros)
        {
            return _tipoVeiculoServices.Post(filtros);
        }

        /// <summary>
        /// The body is empty, so the id and value are ignored.
        /// </summary>
        [DeflateCompression]
        public void Put(int id, [FromBody]string value)
        {

        }

        /// <summary>
        /// This is also empty, so no vehicle type is removed.
        /// </summary>
        [DeflateCompression]
        public void Delete(int id)
        {

        }
    }
}
