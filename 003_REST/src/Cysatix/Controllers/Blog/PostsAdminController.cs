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
    public class PostsAdminController : ApiController
    {
        #region [ Field ]

        private PostsAdminServices _postsAdminServices;

        #endregion [ Field ]

        #region [ Constructor ]

        /// <summary>
        /// Web API builds one controller, and so one PostsAdminServices, per request.
        /// </summary>
        public PostsAdminController()
        {
            // The two Get overloads are told apart by whether an id is present. InsertOrUpdate and
            // UpdateStatus are reached only through their explicit Blog/PostAdmin routes, and both
            // return what the service gives back.
            _postsAdminServices = new PostsAdminServices();
        }

        #endregion [ Constructor ]

        #region [ Get ]

        /// <summary>
        /// Método IEnumerable<Posts> buscar todas as listas.
        /// </summary>
        [DeflateCompression]
        public IEnumerable<Posts> Get()
            => _postsAdminServices.Get();

        /// <summary>
        /// Método Posts buscar pelo Id.
        /// </summary>
        /// <param name="id">Id.</param>
        [DeflateCompression]
        public Posts Get(int id)
            => _postsAdminServices.Get(id);        

        #endregion [ Get ]

        #region [ Post ]

        /// <summary>
        /// Método InsertOrUpdate Inserir ou Atualizar Post.
        /// </summary>
        /// <param name="post">Objeto Posts.</param>
        [Route("Blog/PostAdmin/InsertOrUpdate")]
        [HttpPost]
        public Posts InsertOrUpdate(Posts post)
            => _postsAdminServices.InsertOrUpdate(post);

        /// <summary>
        /// Método UpdateStatus Atualizar Status do Post.
        /// </summary>
        /// <param name="post">Objeto Posts.</param>
        [Route("Blog/PostAdmin/UpdateStatus")]
        [HttpPost]
        public bool UpdateStatus(Posts post)
            => _postsAdminServices.UpdateStatus(post);

        #endregion [ Post ]
    }
}
