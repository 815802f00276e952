using System.Collections.Generic;
using System.Web.Http;
using System.Web.Http.Cors;
using Entities.Blog;
using REST.Cysatix.Filters;
using Services.Blog;

namespace REST.Cysatix.Controllers.Blog
{
    /// <summary>
    /// Controller CRUD completo de Posts.
    /// </summary>
    [EnableCors(origins: "*", headers: "*", methods: "*")]
    public class PostsController : ApiController
    {
        #region [ Field ]

        private PostsServices _postsServices;

        #endregion [ Field ]

        #region [ Constructor ]

        /// <summary>
        /// The parameterless Get is the only action here sent without DeflateCompression.
        /// </summary>
        public PostsController()
        {
            // Get(int id) returns a sequence rather than a single post. Post takes a FiltrosPosts
            // body and only queries.
            _postsServices = new PostsServices();
        }

        #endregion [ Constructor ]

        #region [ Get ]

        /// <summary>
        /// Método IEnumerable<Posts> buscar lista de posts.
        /// </summary>
        public IEnumerable<Posts> Get()
            => _postsServices.Get();

        /// <summary>
        /// Método Posts buscar post por id.
        /// </summary>
        /// <param name="id">Id.</param>
        [DeflateCompression]
        public IEnumerable<Posts> Get(int id)
            => _postsServices.Get(id);
        #endregion [ Get ]

        #region [ Post ]       

        /// <summary>
        /// Método IEnumerable<Posts> buscar post por filtro.
        /// </summary>
        /// <param name="filtros">Filtros.</param>
        [DeflateCompression]
        public IEnumerable<Posts> Post([FromBody]FiltrosPosts filtros)
            => _postsServices.Post(filtros);
        #endregion [ Post ]
    }
}
