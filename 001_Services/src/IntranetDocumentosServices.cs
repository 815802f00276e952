/*
 * Reads and saves the bylaws document and the technical standards documents. When a save carries a
 * Base64 PDF, the file is written to the configured documents folder and the link is set before
 * the repository save.
 */
using Entities;
using Repository;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;

namespace Services
{
    public class IntranetDocumentosServices
    {
        private readonly IntranetDocumentosRepository _intranetDocumentosRepository;
        public IntranetDocumentosServices()
        {
            _intranetDocumentosRepository = new IntranetDocumentosRepository();
        }

        public async Task<DocumentoEstatutoSocial> GetDocumentoEstatutoSocial()
        {
            return await _intranetDocumentosRepository.GetDocumentoEstatutoSocial();
        }

        /// <summary>
        /// The bylaws is handled as a single document, while the technical standards come back as a
        /// list.
        /// </summary>
        public async Task<DocumentoEstatutoSocial> SaveDocumentoEstatutoSocial(DocumentoEstatutoSocial documento)
        {
            // A file is written only for a non-empty payload; otherwise LinkArquivo keeps the
            // value it arrived with.
            if (documento.Base64Pdf != string.Empty && documento.Base64Pdf != null)
            {
                string PathDocs = ConfigurationManager.AppSettings["PathDocumentos"];
                string PathRelativoDocs = ConfigurationManager.AppSettings["PathRelativoDocumentos"];

                // Decodifica a string Base64 para um array de bytes
                byte[] bytePDF = Convert.FromBase64String(documento.Base64Pdf);

                // Cleared after decoding so the saved record no longer carries the PDF content;
                // invalid Base64 throws before this point.
                documento.Base64Pdf = "";

                // Escreve o arquivo no disco
                File.WriteAllBytes(CaminhoArquivo(PathDocs, documento.NomeArquivo), bytePDF);

                // For example, a prefix "docs" and the name "estatuto.pdf" give
                // "docs/estatuto.pdf".
                var linkArquivo = PathRelativoDocs + "/" + documento.NomeArquivo;

                documento.LinkArquivo = linkArquivo;
            }

            return await _intranetDocumentosRepository.SaveDocumentoEstatutoSocial(documento);

        }

        public async Task<IEnumerable<DocumentoNormasTecnicas>> GetDocumentosNormasTecnicas()
        {
            return await _intranetDocumentosRepository.GetDocumentosNormasTecnicas();
        }

        public async Task<DocumentoNormasTecnicas> SaveDocumentoNormasTecnicas(DocumentoNormasTecnicas documento)
        {
            // Uses the same PathDocumentos folder as the bylaws, so a file with the same name as
            // an existing one overwrites it, since WriteAllBytes replaces existing files.
            if (documento.Base64Pdf != string.Empty && documento.Base64Pdf != null)
            {
                string PathDocs = ConfigurationManager.AppSettings["PathDocumentos"];
                string PathRelativoDocs = ConfigurationManager.AppSettings["PathRelativoDocumentos"];

                // Decodifica a string Base64 para um array de bytes
                byte[] bytePDF = Convert.FromBase64String(documento.Base64Pdf);

                documento.Base64Pdf = "";

                // Escreve o arquivo no disco
                File.WriteAllBytes(CaminhoArquivo(PathDocs, documento.NomeArquivo), bytePDF);

                var linkArquivo = PathRelativoDocs + "/" + documento.NomeArquivo;

                documento.LinkArquivo = linkArquivo;
            }

            // Runs after the file write, so a failing save leaves the file on disk.
            return await _intranetDocumentosRepository.SaveDocumentoNormasTecnicas(documento);

        }

        /// <summary>
        /// GetFullPath collapses ".." segments; a result outside the folder, or the folder itself
        /// as with an empty name, throws ArgumentException.
        /// </summary>
        private static string CaminhoArquivo(string pasta, string nomeArquivo)
        {
            string raiz = Path.GetFullPath(pasta + @"\");
            string caminho = Path.GetFullPath(pasta + @"\" + nomeArquivo);
            if (!caminho.StartsWith(raiz, StringComparison.OrdinalIgnoreCase) || caminho.Length == raiz.Length)
                throw new ArgumentException("Nome de arquivo inválido.");
            return caminho;
        }
    }
}
