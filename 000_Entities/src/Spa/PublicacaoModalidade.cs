/*
 * Links a ParecerPublicacao to a Modalidade, holding ids and references for both, three integer
 * counts and a Selected flag.
 */
namespace Entities.Spa
{
    public class PublicacaoModalidade
    {
        public int IdPublicacaoModalidade { get; set; }
        public int IdParecerPublicacao { get; set; }
        public int IdModalidade { get; set; }
        public int NumeroIJA { get; set; }
        public int NumeroIJAOrigem { get; set; }
        public int NumeroQUAVOMEX { get; set; }
        public Modalidade Modalidade { get; set; }
        /// <summary>
        /// When this is set and the parent's list also holds this entry, the two objects refer to
        /// each other, and a recursive serialiser would follow that cycle.
        /// </summary>
        public ParecerPublicacao ParecerPublicacao { get; set; }
        public bool Selected { get; set; }
    }
}
