/*
 * One audit report file record: file name, circulation code, period, user id, registration date,
 * year and semester.
 */
using System;

namespace Entities.Relatorios
{
    public class RelatorioAuditoria
    {
        public int IdRelatorioAuditoria { get; set; }
        public string Arquivo { get; set; }
        public int CodCirculacao { get; set; }
        public DateTime Periodo { get; set; }
        public int idUser { get; set; }
        public DateTime dataCadastro { get; set; }
        public int ano { get; set; }
        /// <summary>
        /// ano and semestre are stored beside Periodo; nothing here derives them from it.
        /// </summary>
        public int semestre { get; set; }
    }
}
