/*
 * One table row per periodo, with integer counts for Jornal, Revista, ControladaDirigido,
 * ControladaVariado and MistaDirigido.
 */
using System;

namespace Entities.Relatorios
{
    public class TabelaRelatorioAuditoria
    {
        public DateTime periodo { get; set; }
        public int Jornal { get; set; }
        public int Revista { get; set; }
        public int ControladaDirigido { get; set; }
        public int ControladaVariado { get; set; }
        public int MistaDirigido { get; set; }
    }
}
