/*
 * An e-mail tied to a Parecer, with recipients, a blind-copy string, subject, body and a Viagem
 * flag; Para and CopiaOculta are each a single string.
 */
namespace Entities.Spa
{
    public class ParecerEmail
    {
        public int IdEmail { get; set; }
        public int IdParecer { get; set; }
        public string Para { get; set; }
        public string CopiaOculta { get; set; }
        public string Assunto { get; set; }
        public bool Viagem { get; set; }
        public string Corpo { get; set; }
    }
}
