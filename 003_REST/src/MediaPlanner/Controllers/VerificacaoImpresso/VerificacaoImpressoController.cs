/*
 * Reads print-verification records and filiado names through one VerificacaoImpressoServices
 * instance, and sends email straight through EmailManager. The list can be fetched whole with GET
 * or narrowed by a posted array of filiado values.
 */
using System;
using Quavomex = REST.Cysatix;
using Entities.VerificacaoImpresso;
using Services.VerificacaoImpresso;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Description;
using System.Web.Http.Cors;
using System.Security.Claims;

namespace REST.MediaPlanner.Controllers.VerificacaoImpresso
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class VerificacaoImpressoController : ApiController
    {
        readonly VerificacaoImpressoServices _verificacaoImpressoService;
        public VerificacaoImpressoController()
        {
            _verificacaoImpressoService = new VerificacaoImpressoServices();
        }

        [HttpGet]
        [Route("verificacaoImpresso/")]
        public async Task<IEnumerable<Entities.VerificacaoImpresso.VerificacaoImpresso>> GetAllList()
        {
            return await _verificacaoImpressoService.GetAllList();
        }

        [HttpPost]
        [Route("verificacaoImpresso/")]
        public async Task<IEnumerable<Entities.VerificacaoImpresso.VerificacaoImpresso>> GetList([FromBody]string[] filiado)
        {
            return await _verificacaoImpressoService.GetList(filiado);
        }

        [HttpGet]
        [Route("verificacaoImpresso/periodo")]
        public async Task<Entities.VerificacaoImpresso.VerificacaoImpresso> GetDateTime()
        {
            return await _verificacaoImpressoService.GetDateTime();
        }

        [HttpGet]
        [Route("verificacaoImpresso/filiados")]
        public async Task<IEnumerable<string>> GetFiliados()
        {
            return await _verificacaoImpressoService.GetFiliados();
        }

        [HttpPost]
        [Route("verificacaoImpresso/sendEmail")]
        public async Task<Entities.Email.Retorno> SendEmail(VerificacaoImpressoEmail email)
        {
            return Quavomex.Infrastructure.EmailManager.Send(email.Para, email.De, email.Assunto, email.Corpo, true);
        }
    }
}
