/*
 * Synchronous facade over PostsAdminRepository for blog administration: listing, fetching one
 * post, saving and changing status each forward to the repository with no checks. InsertOrUpdate
 * returns whatever post the repository gives back.
 */
using Entities.Blog;
using Repository.Blog;
using System.Collections.Generic;

namespace Services.Blog
{
    public class PostsAdminServices
    {
        private PostsAdminRepository _postsAdminRepository;

        public PostsAdminServices()
        {
            _postsAdminRepository = new PostsAdminRepository(); 
        }

        public IEnumerable<Posts> Get()
        {
            return _postsAdminRepository.Get();
        }

        public Posts Get(int id)
        {
            return _postsAdminRepository.Get(id);
        }

        public Posts InsertOrUpdate(Posts post)
        {
            return _postsAdminRepository.InsertOrUpdate(post);
        }

        public bool UpdateStatus(Posts post)
        {
            return _postsAdminRepository.UpdateStatus(post);
        }
    }
}
