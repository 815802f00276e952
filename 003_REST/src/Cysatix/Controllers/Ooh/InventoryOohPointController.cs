/*
 * Serves OOH inventory points and accepts inventory reports. Get reads a FilterScheduleOoh from
 * the query string and Post reads one from the body; both wrap the service result in an ApiResult
 * with OK when it has items and NotAcceptable when it is empty. Put submits a report, returns its
 * success flag in a ResultPutVM and, when the Fornecedor profile succeeds, e-mails a plain-text
 * summary with any attached images.
 */
using Entities.Ooh;
using REST.Cysatix.Filters;
using REST.Cysatix.Infrastructure;
using REST.MediaPlanner.ViewModels;
using Services.Ooh;
using System.Net;
using System.Threading.Tasks;
using System.Web.Http;
using System.Linq;
using System.Web.Http.Cors;
using Entities.Email;
using System.Collections.Generic;
using Entities._Shared;
using Entities._Enum;

namespace REST.Cysatix.Controllers.Ooh
{
    /// <summary>
    /// Controller CRUD completo de InventoryOohPoint.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class InventoryOohPointController : ApiController
    {
        #region [ Field ]

        private InventoryOohPointServices _inventoryOohPointServices;

        #endregion [ Field ]

        #region [ Constructor ]

        public InventoryOohPointController()
        {
            // Created per controller instance, so every request works with its own service.
            _inventoryOohPointServices = new InventoryOohPointServices();
        }

        #endregion [ Constructor ]

        #region [ Get ]

        /// <summary>
        /// Método ApiResult<IEnumerable<InventoryOohPoint>> buscar pontos.
        /// </summary>
        /// <param name="filter">Filter.</param>
        public ApiResult<IEnumerable<InventoryOohPoint>> Get([FromUri]FilterScheduleOoh filter)
        {
            var model = _inventoryOohPointServices.Get(filter);
            // An empty result is still sent back in the body, but tagged NotAcceptable instead of
            // OK, so clients must check the status code.
            if (model.Count() > 0)
                return ApiResultFactory<IEnumerable<InventoryOohPoint>>.Builder(HttpStatusCode.OK, model);
            else
                return ApiResultFactory<IEnumerable<InventoryOohPoint>>.Builder(HttpStatusCode.NotAcceptable, model);
        }

        #endregion [ Get ]

        #region [ Post ]

        /// <summary>
        /// Método ApiResult<IEnumerable<InventoryOohPoint>> buscar pontos conforme o filtro.
        /// </summary>
        /// <param name="filter">Filter.</param>
        [DeflateCompression]
        public ApiResult<IEnumerable<InventoryOohPoint>> Post([FromBody]FilterScheduleOoh filter)
        {
            // Same query as Get, except the filter is bound from the request body and the response
            // is compressed.
            var model = _inventoryOohPointServices.Post(filter);
            if (model.Count() > 0)
                return ApiResultFactory<IEnumerable<InventoryOohPoint>>.Builder(HttpStatusCode.OK, model);
            else
                return ApiResultFactory<IEnumerable<InventoryOohPoint>>.Builder(HttpStatusCode.NotAcceptable, model);
        }

        #endregion [ Post ]

        #region [ Put ]

        public async Task<ApiResult<ResultPutVM>> Put([FromBody]InventoryOohPoint inventory)
        {
            // The service returns the report object itself; its Result flag decides the HTTP
            // status, and the other fields feed the e-mail.
            var model = await _inventoryOohPointServices.Put(inventory);
            // Transaction carries the same flag in both branches, so the body agrees with the
            // status code.
            var resultPutVM = new ResultPutVM() { Transaction = model.Result };
            if (model.Result)
            {
                // Only a successful report from the Fornecedor profile triggers the e-mail; other
                // profiles get the same OK response without one.
                if (inventory.IdProfile.Equals((int)ProfileEnum.Fornecedor))
                {
                    // A null image list is replaced with an empty one so that SendEmail can count
                    // it. The Retorno from SendEmail is discarded, so the response does not depend
                    // on the send.
                    SendEmail(model, inventory.ImageBytes ?? new List<byte[]>());
                }
                return ApiResultFactory<ResultPutVM>.Builder(HttpStatusCode.OK, resultPutVM);
            }
            else
                return ApiResultFactory<ResultPutVM>.Builder(HttpStatusCode.NotAcceptable, resultPutVM);
        }

        private Retorno SendEmail(InventoryOohReport inventory, IEnumerable<byte[]> imageBytes)
        {
            // The opening line depends on whether any image is attached: with zero images, the
            // mention of attachments is dropped.
            string aux = imageBytes.Count() > 0 ? "Segue abaixo as informações e imagens em anexo da Evidência Reportada:" : "Segue abaixo as informações da Envidência Reportada:";
            string contentStatus = "Ponto Aceito com";
            // ValidateInventory false switches the status wording to rejected; true keeps the
            // accepted wording.
            if (!inventory.ValidateInventory)
                contentStatus = "Ponto Rejeitado com";
            // Plain-text body with values inserted as they stand. The verification time uses
            // day-month-year order and a 24-hour clock with seconds.
            string content = $@"
{aux}
               
Veículo: 
    {inventory.Vehicle}
                
Endereço:
    {inventory.Address}, {inventory.Number}

Detalhes do Ponto:
    Nome: {inventory.Point}
    Status: {inventory.Qtt} Telas/Faces:
                    
Reportado:
    Data e Hora: {inventory.VerifiedDateInventory.ToString("dd-MM-yyyy HH:mm:ss")}
    Lat/Long do Usuário: {inventory.UserLat},{inventory.UserLong};
    Raio: {inventory.Radius} metros;
    Status: {contentStatus} {inventory.QttReport} Tela(s)/Face(s);
    Obs.: {inventory.Obs};


";
            // The report's Username is the recipient, and the image bytes go along as attachments.
            return EmailManager.Send(inventory.Username, "OOH - APP QUAVOMEX Auditoria", content, imageBytes);
        }
        #endregion [ Put ]
    }
}
