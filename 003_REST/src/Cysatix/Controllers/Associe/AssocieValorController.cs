/*
 * Returns one value record for the given id by calling the value service synchronously. The
 * DeflateCompression attribute is applied to the response.
 */
using System.Web.Http;
using System.Web.Http.Cors;
using Entities._Shared;
using REST.Cysatix.Filters;
using Services.Associe;
using Entities.Associe;

namespace REST.Cysatix.Controllers.Associe
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class AssocieValorController : ApiController
    {
        /// <summary>
        /// Assigned in the constructor, so every request handled by this instance uses the same
        /// service object.
        /// </summary>
        private AssocieValorServices _associeValorServices = null;

        public AssocieValorController()
        {
            _associeValorServices = new AssocieValorServices();
        }

        [DeflateCompression]
        public AssocieValor Get(int id)
        {
            return _associeValorServices.Get(id);
        }
    }
}
