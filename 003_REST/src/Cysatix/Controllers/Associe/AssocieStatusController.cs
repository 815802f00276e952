/*
 * Read-only endpoint that returns membership status entries from the service for an optional id.
 * It runs synchronously, and the DeflateCompression attribute is applied to the response.
 */
using Entities.Associe;
using REST.Cysatix.Filters;
using Services.Associe;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.Associe
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class AssocieStatusController : ApiController
    {
        private AssocieStatusServices _associeStatusServices = null;
        public AssocieStatusController()
        {
            _associeStatusServices = new AssocieStatusServices();
        }

        /// <summary>
        /// An id left out of the request arrives as null and is passed through as is.
        /// </summary>
        [DeflateCompression]
        public IEnumerable<AssocieStatus> Get(int? id)
        {
            return _associeStatusServices.Get(id);
        }
    }
}
