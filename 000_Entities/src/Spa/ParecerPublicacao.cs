/*
 * One publication under a Parecer, with its CodigoRA, a Conforme flag and its modalidade entries.
 */
using System.Collections.Generic;

namespace Entities.Spa
{
    public class ParecerPublicacao
    {
        public int IdParecerPublicacao { get; set; }
        public int IdParecer { get; set; }
        public int IdPublicacao { get; set; }
        public string Publicacao { get; set; }
        public string CodigoRA { get; set; }
        public bool Conforme { get; set; }
        /// <summary>
        /// Starts as an empty list, so callers can add entries without a null check.
        /// </summary>
        public List<PublicacaoModalidade> PublicacaoModalidades { get; set; } = new List<PublicacaoModalidade>();
    }
}
