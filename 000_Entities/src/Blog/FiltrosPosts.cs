/*
 * Holds filter values for posts: a post id, a category id and a content string.
 */
namespace Entities.Blog
{
    public class FiltrosPosts
    {
        public int idPost { get; set; }
        public int idCategoria { get; set; }
        public string conteudo { get; set; }
    }
}
