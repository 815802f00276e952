/*
 * Serves certificate data for a platform id over two routes that pass straight through to
 * CertificatesServices: a GET lists certified vehicles, and a POST takes vehicle ids in the body
 * and returns the matching certificates. Both responses go through the DeflateCompression filter.
 */
using Entities.Certificates;
using REST.Cysatix.Filters;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;
using Services.Certificates;

namespace REST.MediaPlanner.Controllers.Certificates
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class CertificatesController : ApiController
    {
        private readonly CertificatesServices _certificadosService;


        public CertificatesController()
        {
            _certificadosService = new CertificatesServices();
        }

        [HttpGet, DeflateCompression, Route("certificates/list/vehicles/{idPlataform}")]
        public async Task<IEnumerable<VehiclesCertified>> FetchListVehicles([FromUri] int idPlataform)
        {
            return await _certificadosService.FetchListVehicles(idPlataform);

        }

        /// <summary>
        /// The vehicle id array is bound from the JSON body and forwarded unchanged together with
        /// the platform id from the route, so the ids never appear in the URL.
        /// </summary>
        [HttpPost, DeflateCompression, Route("certificates/list/{idPlataform}")]
        public async Task<IEnumerable<Entities.Certificates.Certificates>> FetchListCertificates([FromUri] int idPlataform,[FromBody] string[] idsVehicles)
        {
            return await _certificadosService.FetchListCertificates(idPlataform,idsVehicles);
        }
    }
}
