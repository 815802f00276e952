/*
 * Exposes SQLServerIndexesServices over HTTP. GET reads a FilterSQLIndexes from the query string
 * and returns the matching SQLServerIndexes list. POST takes the same filter type from the body
 * and returns the service's string result.
 */
using Entities.MaintenanceIndexes;
using Services.MaintenanceIndexes;
using System.Collections.Generic;
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.Cysatix.Controllers.MaintenenceIndexes
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class SQLServerIndexesController : ApiController
    {
        #region Constructor
        private SQLServerIndexesServices _sqlServerIndexesServices;

        public SQLServerIndexesController()
        {
            _sqlServerIndexesServices = new SQLServerIndexesServices();
        }
        #endregion Constructor

        #region Methods
        /// <summary>
        /// [FromUri] builds the complex filter from query parameters, because a GET request carries
        /// no body.
        /// </summary>
        public List<SQLServerIndexes> Get([FromUri] FilterSQLIndexes filter)
        {
            return _sqlServerIndexesServices.Get(filter);
        }

        public string Post([FromBody] FilterSQLIndexes filter)
        {
            return _sqlServerIndexesServices.Post(filter);
        }
        #endregion Methods
    }
}
