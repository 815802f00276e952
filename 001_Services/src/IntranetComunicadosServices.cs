/*
 * Manages communiqué records, writing an attached Base64 PDF to disk before the record is saved
 * with a relative link to the file. Listing and deletion go straight to the repository.
 */
using Entities;
using Repository;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading.Tasks;
using System.IO;

namespace Services
{
    public class IntranetComunicadosServices
    {
        private readonly IntranetComunicadosRepository _intranetComunicadosRepository;
        public IntranetComunicadosServices()
        {
            _intranetComunicadosRepository = new IntranetComunicadosRepository();
        }

        public async Task<IEnumerable<Comunicados>> GetComunicados()
        {
            return await _intranetComunicadosRepository.GetComunicados();
        }

        public async Task<Comunicados> SaveComunicados(Comunicados comunicados)
        {
            // A file is written only for a non-empty payload; otherwise LinkArquivo is left as
            // received.
            if (comunicados.Base64Pdf != string.Empty && comunicados.Base64Pdf != null)
            {
                // Both the disk folder and the link prefix come from the PathCertificados
                // settings.
                string PathCertificados = ConfigurationManager.AppSettings["PathCertificados"];
                string PathRelativoCertificados = ConfigurationManager.AppSettings["PathRelativoCertificados"];

                // Decodifica a string Base64 para um array de bytes
                byte[] bytePDF = Convert.FromBase64String(comunicados.Base64Pdf);

                // Cleared after decoding so the record passed to the repository no longer holds
                // the PDF content; invalid Base64 throws before this point.
                comunicados.Base64Pdf = "";

                // Escreve o arquivo no disco
                File.WriteAllBytes(CaminhoArquivo(PathCertificados, comunicados.NomeArquivo), bytePDF);

                // For example, a prefix "certificados" and the name "c.pdf" give
                // "certificados/c.pdf".
                var linkArquivo = PathRelativoCertificados + "/" + comunicados.NomeArquivo;

                comunicados.LinkArquivo = linkArquivo;
            }

            // Runs after the file write, so a failing save leaves the file on disk.
            return await _intranetComunicadosRepository.SaveComunicados(comunicados);

        }

        /// <summary>
        /// Resolves the name inside the folder with GetFullPath and throws ArgumentException if the
        /// result leaves the folder or is the folder itself, as with "..\x.pdf" or an empty name.
        /// </summary>
        private static string CaminhoArquivo(string pasta, string nomeArquivo)
        {
            string raiz = Path.GetFullPath(pasta + @"\");
            string caminho = Path.GetFullPath(pasta + @"\" + nomeArquivo);
            if (!caminho.StartsWith(raiz, StringComparison.OrdinalIgnoreCase) || caminho.Length == raiz.Length)
                throw new ArgumentException("Nome de arquivo inválido.");
            return caminho;
        }

        public async Task DeleteComunicados(int comunicadosId)
        {
            await _intranetComunicadosRepository.DeleteComunicados(comunicadosId);
        }
    }
}
