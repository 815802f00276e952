/*
 * Has the same shape as DocumentoEstatutoSocial: an id, a description, a file name, a link and a
 * Base64Pdf string.
 */
namespace Entities
{
    public class DocumentoNormasTecnicas
    {
        public int Id { get; set; }
        public string Descricao { get; set; }
        public string NomeArquivo { get; set; }
        public string LinkArquivo { get; set; }
        public string Base64Pdf { get; set; }
    }
}
