/*
 * Backs a membership-request panel. Get lists requests, passing the optional id straight through
 * to the service. Post forwards a status change and returns the service's text reply. Both actions
 * await the service and add no logic of their own.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities._Shared;
using Entities.Associe;
using REST.Cysatix.Filters;
using REST.Cysatix.Infrastructure;
using Services.Associe;
using System.Threading.Tasks;

namespace REST.Cysatix.Controllers.Associe
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class AssociePainelController : ApiController
    {
        private AssociePainelServices _associePainelServices = null;
        public AssociePainelController()
        {
            _associePainelServices = new AssociePainelServices();
        }

        /// <summary>
        /// When the request carries no id, id is null, and the service receives that null
        /// unchanged.
        /// </summary>
        [DeflateCompression]
        public async Task<IEnumerable<Pedido>> Get(int? id)
        {
            return await _associePainelServices.GetAsync(id);
        }

        [DeflateCompression]
        [HttpPost]
        public async Task<string> Post([FromBody]AlteraStatus alteraStatus)
        {
            return await _associePainelServices.PostAsync(alteraStatus);
        }
    }
}
