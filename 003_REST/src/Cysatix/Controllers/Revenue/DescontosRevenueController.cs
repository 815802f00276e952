/*
 * Discount endpoints under the revenue/discounts attribute routes. Three GET actions read
 * platforms, companies with discounts, and one company's discounts for one platform; they carry
 * DeflateCompression. Create and Edit post a CompanyBonus and turn the service's text reply into
 * an ApiResult: the exact success sentence becomes 200 OK, and any other text becomes 400 with
 * that text as its content. All actions share one WebsitesRevenueServices instance per controller.
 */
using Entities.Revenue;
using REST.Cysatix.Filters;
using Services.Revenue;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;
using REST.Cysatix.Infrastructure;
using REST.MediaPlanner.ViewModels;
using Entities._Shared;

namespace REST.Cysatix.Controllers.Revenue
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class DescontosRevenueController : ApiController
    {
        /// <summary>
        /// Assigned in the constructor and used by every action of this controller.
        /// </summary>
        private WebsitesRevenueServices _revenueServices;
        public DescontosRevenueController()
        {
            _revenueServices = new WebsitesRevenueServices();
        }

        [HttpGet]
        [DeflateCompression]
        [Route("revenue/discounts/getplatforms")]
        public async Task<IEnumerable<Plataforma>> GetPlatform()
        {
            return await _revenueServices.GetPlatform();
        }

        [HttpGet]
        [DeflateCompression]
        [Route("revenue/discounts/getcompanies")]
        public async Task<IEnumerable<Company>> GetCompanies()
        {
            return await _revenueServices.GetCompaniesDiscounts();
        }

        /// <summary>
        /// Both ids are taken from route segments, in the order idCompany then idPlataform.
        /// </summary>
        [HttpGet]
        [DeflateCompression]
        [Route("revenue/discounts/getlistdiscounts/{idCompany}/{idPlataform}")]
        public async Task<IEnumerable<CompanyBonus>> GetCompaniesBonus([FromUri]int idCompany, [FromUri]int idPlataform)
        {
            return await _revenueServices.GetCompaniesBonus(idCompany, idPlataform);
        }

        [HttpPost]
        [Route("revenue/discounts/create")]
        public async Task<ApiResult<string>> Create([FromBody]CompanyBonus bonus)
        {
            var res = await _revenueServices.Create(bonus);
            // Only an exact match on the success sentence gives OK. Any other reply, including a
            // success message worded differently, falls to BadRequest.
            switch (res)
            {
                case "Desconto cadastrado com sucesso":
                    return ApiResultFactory<string>.Builder(HttpStatusCode.OK, "Desconto cadastrado com sucesso");
                // This label shares the default branch, so this error text is handled like any
                // unknown reply.
                case "Erro ao cadastrar o desconto":
                default:
                    return ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, res);
            }
        }

        [HttpPost]
        [Route("revenue/discounts/edit")]
        public async Task<ApiResult<string>> Edit([FromBody]CompanyBonus bonus)
        {
            var res = await _revenueServices.Edit(bonus);
            // The same rule as Create applies: only the exact success sentence maps to OK, and
            // every other reply goes to BadRequest carrying the service's text.
            switch (res)
            {
                case "Desconto alterado com sucesso":
                    return ApiResultFactory<string>.Builder(HttpStatusCode.OK, "Desconto alterado com sucesso");
                // This error label falls through to default, which returns the same BadRequest as
                // any unmatched reply.
                case "Ocorreu um erro ao alterar o desconto":
                default:
                    return ApiResultFactory<string>.Builder(HttpStatusCode.BadRequest, res);
            }
        }
    }
}
