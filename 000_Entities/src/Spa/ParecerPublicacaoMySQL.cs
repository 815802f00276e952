/*
 * Flat row that pairs a Parecer, a publication and a modalidade with three integer figures:
 * Digital, DigitalSemSobreposicao and Impresso.
 */
namespace Entities.Spa
{
    public class ParecerPublicacaoMySQL
    {
        public int IdParecer { get; set; }
        public int IdPublicacao { get; set; }
        public string Publicacao { get; set; }
        public int IdModalidade { get; set; }
        public int Digital { get; set; }
        public int DigitalSemSobreposicao { get; set; }
        public int Impresso { get; set; }
    }
}
