/*
 * Holds one blog post: its id, timestamp, title, description, content, category and author.
 */
using System;

namespace Entities.Blog
{
    public class Posts
    {
        public int IdPost { get; set; }
        public DateTime dataHora { get; set; }
        public string Titulo { get; set; }
        public string descricao { get; set; }
        public string Conteudo { get; set; }
        public int IdCategoria { get; set; }
        /// <summary>
        /// categoria and css repeat the fields of Categorias, so a post carries them without a
        /// separate lookup.
        /// </summary>
        public string categoria { get; set; }
        public string css { get; set; }
        /// <summary>
        /// Status is a plain bool, so a post has exactly two states.
        /// </summary>
        public bool Status { get; set; }
        public int IdAutor { get; set; }
        public string Autor { get; set; }
    }
}
