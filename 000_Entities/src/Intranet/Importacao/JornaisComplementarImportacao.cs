/*
 * Holds a publication code, a month and year, and two cover prices stored as strings.
 */
namespace Entities.Intranet.Importacao
{
    public class JornaisComplementarImportacao
    {
        public int codPublicacao { get; set; }
        public int mes { get; set; }
        public int ano { get; set; }
        public string precoCapaDiasUteis { get; set; }
        public string precoCapaDomingo { get; set; }
    }
}
