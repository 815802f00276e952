using System.Net;
using System.Web;

namespace REST.MediaPlanner.ViewModels
{
    /// <summary>
    /// The class constraint means a value type must be wrapped in a class to be returned.
    /// </summary>
    public class ApiResult<TModel> where TModel : class
    {

        /// <summary>
        /// Status Code de execução do serviço.
        /// </summary>
        public HttpStatusCode StatusCode { get; set; }

        /// <summary>
        /// Objeto que será requisitado.
        /// </summary>
        public TModel Result { get; set; }
    }
}
