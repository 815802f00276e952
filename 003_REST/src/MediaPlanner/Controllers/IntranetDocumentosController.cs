using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities;
using REST.Cysatix.Infrastructure;
using Services;

namespace REST.MediaPlanner.Controllers
{
    /// <summary>
    /// Intranet Controller
    /// </summary>
    [EnableCors("*", "*", "*")]
    public class IntranetDocumentosController : ApiController
    {
        private readonly IntranetDocumentosServices _intranetDocumentosServices;

        /// <summary>
        /// intranetDocumentos Controller.
        /// </summary>
        public IntranetDocumentosController()
        {
            // A new service instance is created with each per-request controller.
            _intranetDocumentosServices = new IntranetDocumentosServices();
        }

        /// <summary>
        /// Lista o documento de estatuto atual.
        /// </summary>
        /// <returns>documento de estatuto social</returns>
        [HttpGet]
        [Route("intranet/institucional/documentos/estatutoSocial")]
        public async Task<DocumentoEstatutoSocial> GetDocumentoEstatutoSocial()
        {
            // Estatuto social comes back as one current document, while normas técnicas come back
            // as a list.
            var result = await _intranetDocumentosServices.GetDocumentoEstatutoSocial();
            return result;
        }

        /// <summary>
        /// Adiciona documento de estatuto social.
        /// </summary>
        /// <param name="documento"></param>
        /// <returns>salva documento.</returns>
        [HttpPost]
        [Route("intranet/institucional/documentos/estatutoSocial")]
        public async Task<DocumentoEstatutoSocial> SaveDocumentoEstatutoSocial(DocumentoEstatutoSocial documento)
        {
            // This shares its route with the GET above. Web API picks the action by HTTP verb, so
            // the two verb attributes must stay distinct.
            var item = await _intranetDocumentosServices.SaveDocumentoEstatutoSocial(documento);
            return item;
        }

        /// <summary>
        /// Lista o documento de normas técnicas atual.
        /// </summary>
        /// <returns>documentos de normas técnicas</returns>
        [HttpGet]
        [Route("intranet/institucional/documentos/normasTecnicas")]
        public async Task<IEnumerable<DocumentoNormasTecnicas>> GetDocumentosNormasTecnicas()
        {
            var result = await _intranetDocumentosServices.GetDocumentosNormasTecnicas();
            return result;
        }

        /// <summary>
        /// Adiciona documento de normas técnicas.
        /// </summary>
        /// <param name="documento"></param>
        /// <returns>salva documento.</returns>
        [HttpPost]
        [Route("intranet/institucional/documentos/normasTecnicas")]
        public async Task<DocumentoNormasTecnicas> SaveDocumentoNormasTecnicas(DocumentoNormasTecnicas documento)
        {
            // This shares its route with the normas técnicas GET and is told apart from it only by
            // the POST verb.
            var item = await _intranetDocumentosServices.SaveDocumentoNormasTecnicas(documento);
            return item;
        }

    }
}
