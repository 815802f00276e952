/*
 * State lookup endpoints. The parameterless Get lists all states, Get with an id returns one
 * state, and Post returns the states matching a filter from the request body. Put and Delete have
 * empty bodies, so they accept the call and change nothing. As void actions, they return an empty
 * success response.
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
    public class EstadoGratuitosController : ApiController
    {
        private EstadoServices _estadoServices = null;
        public EstadoGratuitosController()
        {
            _estadoServices = new EstadoServices();
        }

        [DeflateCompression]
        public IEnumerable<Estado> Get()
        {
            return _estadoServices.Get();
        }

        /// <summary>
        /// Web API selects this overload when the request carries an id, and the parameterless one
        /// when it does not.
        /// </summary>
        [DeflateCompression]
        public Estado Get(int id)
        {
            return _estadoServices.Get(id);
        }

        [DeflateCompression]
        public IEnumerable<Estado> Post([FromBody]Entities._Shared.Filtros filtros)
        {
            return _estadoServices.Post(filtros);
        }

        /// <summary>
        /// The body is empty, so the id and value are accepted and ignored.
        /// </summary>
        [DeflateCompression]
        public void Put(int id, [FromBody]string value)
        {

        }

        /// <summary>
        /// This is also empty, so nothing is removed for any id.
        /// </summary>
        [DeflateCompression]
        public void Delete(int id)
        {

        }
    }
}
