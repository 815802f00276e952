/*
 * Plain data holder for one row keyed by IdVeiculo and Data. It pairs point, player, Setor and two
 * admin-area levels with four integer counts: TelasPrevisto, Previsto, TelasRealizado and
 * Realizado. It has no logic of its own.
 */
using System;

namespace Entities.Ooh
{
    public class CircuitoDados
    {
        public int IdVeiculo { get; set; }
        public DateTime Data { get; set; }
        /// <summary>
        /// DiaDaSemana is a separate string; nothing here derives it from Data or checks that the
        /// two agree.
        /// </summary>
        public string DiaDaSemana { get; set; }
        public string CodigoPontoOohFiliado { get; set; }
        public string CodigoPlayerPontoOoh { get; set; }
        public string Ponto { get; set; }
        public string Setor { get; set; }
        public string IdAdminAreaLevel1 { get; set; }
        public string AdminAreaLevel1ShortName { get; set; }
        public string IdAdminAreaLevel2 { get; set; }
        public string AdminAreaLevel2LongName { get; set; }
        public int TelasPrevisto { get; set; }
        public int Previsto { get; set; }
        public int TelasRealizado { get; set; }
        public int Realizado { get; set; }
    }
}
