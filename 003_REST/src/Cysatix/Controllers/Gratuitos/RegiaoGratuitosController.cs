/*
 * Region lookup endpoints. Get lists every region, Get with an id returns one region, and Post
 * returns the regions matching a filter in the body. Put and Delete are empty, so they accept the
 * call and change nothing. As void actions, they reply with an empty success response.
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
    public class RegiaoGratuitosController : ApiController
    {
        private RegiaoServices _regiaoServices = null;
        public RegiaoGratuitosController()
        {
            _regiaoServices = new RegiaoServices();
        }

        [DeflateCompression]
        public IEnumerable<Regiao> Get()
        {
            return _regiaoServices.Get();
        }

        /// <summary>
        /// Chosen over the parameterless Get whenever the request supplies an id.
        /// </summary>
        [DeflateCompression]
        public Regiao Get(int id)
        {
            return _regiaoServices.Get(id);
        }

        [DeflateCompression]
        public IEnumerable<Regiao> Post([FromBody]Filtros filtros)
        {
            return _regiaoServices.Post(filtros);
        }

        /// <summary>
        /// The body is empty, so neither the id nor the value is used.
        /// </summary>
        [DeflateCompression]
        public void Put(int id, [FromBody]string value)
        {

        }

        /// <summary>
        /// This is also empty, so no region is removed.
        /// </summary>
        [DeflateCompression]
        public void Delete(int id)
        {

        }
    }
}
