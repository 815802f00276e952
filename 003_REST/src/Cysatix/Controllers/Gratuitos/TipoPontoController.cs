/*
 * Point-type lookup endpoints. Get lists all types, Get with an id returns one type, and Post
 * takes a filter from the body and returns the matching types. Put and Delete have empty bodies,
 * so they do nothing and send back an empty success response. Each action with a body delegates to
 * a single service object created in the constructor.
 */
using Entities.Gratuitos;
using REST.Cysatix.Filters;
using Services.Gratuitos;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Gratuitos
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class TipoPontoController : ApiController
    {
        private TipoPontoServices _tipoPontoServices = null;
        public TipoPontoController()
        {
            _tipoPontoServices = new TipoPontoServices();
        }

        [DeflateCompression]
        public IEnumerable<TipoPonto> Get()
        {
            return _tipoPontoServices.Get();
        }

        /// <summary>
        /// Web API picks this overload when an id is present in the request.
        /// </summary>
        [DeflateCompression]
        public TipoPonto Get(int id)
        {
            return _tipoPontoServices.Get(id);
        }

        [DeflateCompression]
        public IEnumerable<TipoPonto> Post([FromBody]Entities._Shared.Filtros filtros)
        {
            return _tipoPontoServices.Post(filtros);
        }

        /// <summary>
        /// The body is empty, so the call changes nothing.
        /// </summary>
        [DeflateCompression]
        public void Put(int id, [FromBody]string value)
        {

        }

        /// <summary>
        /// This is also empty, so no point type is removed.
        /// </summary>
        [DeflateCompression]
        public void Delete(int id)
        {

        }
    }
}
