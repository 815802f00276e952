/*
 * Describes one AtasDasAssembleias entry with a date, subject, file name, link, integer Ordem and
 * a Base64Pdf string.
 */
using System;

namespace Entities
{
    public class AtasDasAssembleias
    {
        /// <summary>
        /// Id is an unsigned 64-bit value, so it cannot be negative.
        /// </summary>
        public ulong Id { get; set; }
        public DateTime Data { get; set; }
        public string Assunto { get; set; }
        public string NomeArquivo { get; set; }
        public string LinkArquivo { get; set; }
        public int Ordem { get; set; }
        public string Base64Pdf { get; set; }
    }
}
