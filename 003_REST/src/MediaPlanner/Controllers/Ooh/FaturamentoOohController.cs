/*
 * Handles OOH billing through one FaturamentoOohServices instance. It answers a period query,
 * billing listings filtered by a posted FilterFaturamento, and a campaign detail query. The
 * Faturar action posts a Faturar object and returns the service's int. The listings return a Tuple
 * serialized as Item1, the row collection, and Item2, the consolidated totals, so a client reads
 * both from one response.
 */
using Entities._Shared;
using Entities.Ooh;
using REST.Cysatix.Filters;
using Services.Ooh;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using  System.Web.Http;
using System.Web.Http.Cors;

namespace REST.MediaPlanner.Controllers.Ooh
{
	[EnableCors(origins: "*", headers: "*", methods: "*")]
	public class FaturamentoOohController : ApiController
    {
        private readonly FaturamentoOohServices _faturamentoOohService;

        public FaturamentoOohController()
        {
            _faturamentoOohService = new FaturamentoOohServices();
        }

        [DeflateCompression, HttpGet, Route("ooh/faturamento/GetPeriod")]
        public async Task<PeriodRevenue> GetPeriod()
        {
            return await _faturamentoOohService.GetPeriod();
        }

        [HttpPost, Route("ooh/faturamento/"), DeflateCompression]
        public async Task<Tuple<IEnumerable<Faturamento>, FaturamentoConsolidadoOoh>> Faturamento([FromBody]FilterFaturamento filter)
        {
            return await _faturamentoOohService.Faturamento(filter);
        }

        [HttpPost, Route("ooh/faturamento/notas"), DeflateCompression]
        public async Task<Tuple<IEnumerable<Faturamento>, FaturamentoConsolidadoOoh>> FaturamentoNotas([FromBody]FilterFaturamento filter)
        {
            return await _faturamentoOohService.FaturamentoNotas(filter);
        }

        /// <summary>
        /// The action name DetalheFiliado maps to the service's DetalheCampanhas. The result is
        /// dynamic, so the service decides its shape.
        /// </summary>
        [HttpPost, Route("ooh/faturamento/detalhe"), DeflateCompression]
        public async Task<dynamic> DetalheFiliado([FromBody]FilterFaturamento filter)
        {
            return await _faturamentoOohService.DetalheCampanhas(filter);
        }

        /// <summary>
        /// The int is passed back untouched, and the service defines what it means.
        /// </summary>
        [HttpPost, Route("ooh/faturar/"), DeflateCompression]
        public async Task<int> Faturar([FromBody]Faturar faturar)
        {
            return await _faturamentoOohService.Faturar(faturar);
        }
    }
}
