/*
 * Synchronous facade over PostsRepository for reading blog posts, forwarding each argument
 * unchanged. Get(int) returns a sequence rather than one post, and Post takes a FiltrosPosts
 * filter object.
 */
using Entities.Blog;
using Repository.Blog;
using System.Collections.Generic;

namespace Services.Blog
{
    public class PostsServices
    {
        private PostsRepository _postsRepository;

        public PostsServices()
        {
            _postsRepository = new PostsRepository(); 
        }

        public IEnumerable<Posts> Get()
        {
            return _postsRepository.Get();
        }

        public IEnumerable<Posts> Get(int id)
        {
            return _postsRepository.Get(id);
        }

        public IEnumerable<Posts> Post(FiltrosPosts filtros)
        {
            return _postsRepository.Post(filtros);
        }

    }
}
