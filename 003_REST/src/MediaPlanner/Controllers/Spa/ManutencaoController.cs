/*
 * Maintenance endpoints that pass straight through to ManutencaoServices: listing report items,
 * reading the texts stored for one report item within a circulation, saving a batch of those
 * texts, and running a pareceres import. The save and import routes are POSTs with no response
 * body.
 */
using Entities.Spa;
using Services.Spa;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;
using System.Web.Http.Cors;

namespace REST.MediaPlanner.Controllers.Spa
{
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class ManutencaoController : ApiController
    {
        private readonly ManutencaoServices _manutencaoServices;

        public ManutencaoController()
        {
            _manutencaoServices = new ManutencaoServices();
        }

        //GET: api/Manutencao/reltorioItem
        [HttpGet, Route("relatorioItem/")]
        public async System.Threading.Tasks.Task<IEnumerable<RelatorioItem>> GetRelatorioItemList()
        {
            return await _manutencaoServices.GetRelatorioItemList();
        }

        //GET: api/ManutencaoServices/relatorioItem/1
        [HttpGet, Route("relatorioItem/{idCirculacao}/{idRelatorioItem}")]
       public async System.Threading.Tasks.Task<IEnumerable<RelatorioTexto>> GetRelatorioItemTexto(int idCirculacao, int idRelatorioItem)
        {
            // Both route segments are required, so a request to relatorioItem/ alone reaches the
            // list endpoint above instead.
            return await _manutencaoServices.GetRelatorioItemTextos(idCirculacao, idRelatorioItem);
        }

        [HttpPost, Route("relatorioItem/save")]
        public async System.Threading.Tasks.Task SaveRelatorioItemTexto(List<RelatorioTexto> relatorioItemTextos)
        {
            await _manutencaoServices.SaveRelatorioItemTextos(relatorioItemTextos);
        }

        /// <summary>
        /// Takes no input, so what gets imported is decided entirely inside ManutencaoServices.
        /// </summary>
        [HttpPost, Route("importar/pareceres")]
        public async System.Threading.Tasks.Task ImportarPareceres()
        {
            await _manutencaoServices.ImportarPareceres();
        }

    }
}
