/*
 * Synchronous pass-through that returns blog categories from a CategoriasRepository created in the
 * constructor, with no filtering or error handling.
 */
using Entities.Blog;
using Repository.Blog;
using System.Collections.Generic;

namespace Services.Blog
{
    public class CategoriasServices
    {
        private CategoriasRepository _categoriasRepository;

        public CategoriasServices()
        {
            _categoriasRepository = new CategoriasRepository(); 
        }

        public IEnumerable<Categorias> Get()
        {
            return _categoriasRepository.Get();
        }
    }
}
