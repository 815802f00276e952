/*
 * Exposes two POST endpoints that pass a Cryptography body to WebCryptographyServices, one through
 * EncHash and one through DecHash, and return the resulting string unchanged. The controller adds
 * no validation or status mapping, and CORS allows any origin, header and method.
 */
using Entities._Shared;
using REST.Cysatix.Infrastructure;
using Services._Shared;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.MediaPlanner.Controllers._Shared
{
    [EnableCors("*", "*", "*")]
    public class WebCryptographyController : ApiController
    {
        private readonly WebCryptographyServices _webCryptographyServices;

        public WebCryptographyController()
        {
            _webCryptographyServices = new WebCryptographyServices();
        }

        [HttpPost]
        [Route("WebCryptography/EncHash")]
        public async Task<string> EncHash([FromBody] Cryptography cryptography)
        {
            // The awaited string is the whole response body. It is not wrapped in an ApiResult the
            // way the profile actions are.
            var response = await _webCryptographyServices.EncHash(cryptography);
            return response;
        }

        [HttpPost]
        [Route("WebCryptography/DecHash")]
        public async Task<string> DecHash([FromBody] Cryptography cryptography)
        {
            var response = await _webCryptographyServices.DecHash(cryptography);
            return response;
        }
    }
}
