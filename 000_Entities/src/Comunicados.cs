/*
 * Holds one Comunicados entry with an unsigned id, text, title, file name, link and a Base64Pdf
 * string.
 */
namespace Entities
{
    public class Comunicados
    {
        public ulong Id { get; set; }
        public string Comunicado { get; set; }
        public string Titulo { get; set; }
        public string NomeArquivo { get; set; }
        public string LinkArquivo { get; set; }
        public string Base64Pdf { get; set; }
    }
}
