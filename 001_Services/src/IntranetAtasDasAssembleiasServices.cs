/*
 * Manages assembly minutes records, writing an attached Base64 PDF to a configured folder before
 * the record is saved with a relative link to the file. Listing and deletion go straight to the
 * repository.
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
    public class IntranetAtasDasAssembleiasServices
    {
        private readonly IntranetAtasDasAssembleiasRepository _intranetAtasDasAssembleiasRepository;
        public IntranetAtasDasAssembleiasServices()
        {
            _intranetAtasDasAssembleiasRepository = new IntranetAtasDasAssembleiasRepository();
        }

        public async Task<IEnumerable<AtasDasAssembleias>> GetAtasDasAssembleias()
        {
            return await _intranetAtasDasAssembleiasRepository.GetAtasDasAssembleias();
        }

        public async Task<AtasDasAssembleias> SaveAtasDasAssembleias(AtasDasAssembleias atas)
        {
            // A file is written only for a non-empty payload; otherwise LinkArquivo is left as
            // received.
            if (atas.Base64Pdf != string.Empty && atas.Base64Pdf != null)
            {
                string PathAtas = ConfigurationManager.AppSettings["PathAtas"];
                string PathRelativoAtas = ConfigurationManager.AppSettings["PathRelativoAtas"];

                // Decodifica a string Base64 para um array de bytes
                byte[] bytePDF = Convert.FromBase64String(atas.Base64Pdf);

                // Cleared after decoding so that the record handed to the repository no longer
                // carries the PDF content; an invalid Base64 string throws before this point.
                atas.Base64Pdf = "";

                // Escreve o arquivo no disco
                File.WriteAllBytes(CaminhoArquivo(PathAtas, atas.NomeArquivo), bytePDF);

                // Joins the relative-path setting and the raw file name with "/", e.g. "atas" and
                // "ata.pdf" give "atas/ata.pdf".
                var linkArquivo = PathRelativoAtas + "/" + atas.NomeArquivo;

                atas.LinkArquivo = linkArquivo;
            }

            // The file is written before this save, so a save that throws leaves the file on disk.
            return await _intranetAtasDasAssembleiasRepository.SaveAtasDasAssembleias(atas);

        }

        /// <summary>
        /// GetFullPath collapses ".." segments, and any result outside the folder, or equal to the
        /// folder itself, is rejected; with folder C:\atas, "..\x.pdf" resolves to C:\x.pdf and an
        /// empty name resolves to C:\atas\, and both throw ArgumentException.
        /// </summary>
        private static string CaminhoArquivo(string pasta, string nomeArquivo)
        {
            string raiz = Path.GetFullPath(pasta + @"\");
            string caminho = Path.GetFullPath(pasta + @"\" + nomeArquivo);
            if (!caminho.StartsWith(raiz, StringComparison.OrdinalIgnoreCase) || caminho.Length == raiz.Length)
                throw new ArgumentException("Nome de arquivo inválido.");
            return caminho;
        }

        public async Task DeleteAtasDasAssembleias(int atasId)
        {
            await _intranetAtasDasAssembleiasRepository.DeleteAtasDasAssembleias(atasId);
        }
    }
}
