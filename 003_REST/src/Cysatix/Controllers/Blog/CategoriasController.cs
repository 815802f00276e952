/*
 * Exposes the blog category list over HTTP. The single parameterless Get hands the call to a
 * CategoriasServices instance and returns its sequence as is. The DeflateCompression filter
 * applies to the response, and CORS accepts any origin, header and method.
 */
using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities.Blog;
using REST.Cysatix.Filters;
using Services.Blog;

namespace REST.Cysatix.Controllers.Blog
{
    /// <summary>
    /// Controller CRUD completo de Categorias.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class CategoriasController : ApiController
    {
        #region [ Field ]

        private CategoriasServices _categoriasServices;

        #endregion [ Field ]

        #region [ Constructor ]

        public CategoriasController()
        {
            // Built in the constructor, so each controller instance works with its own service and
            // no state is kept between calls.
            _categoriasServices = new CategoriasServices();
        }

        #endregion [ Constructor ]

        #region [ Get ]

        /// <summary>
        /// Método IEnumerable<Categorias> buscar as categorias.
        /// </summary>
        [DeflateCompression]
        public IEnumerable<Categorias> Get()
            => _categoriasServices.Get();

        #endregion [ Get ]
    }
}
