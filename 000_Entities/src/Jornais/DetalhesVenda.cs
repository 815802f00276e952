/*
 * Holds one sales detail row for a vehicle, format and sale type in a period.
 */
using System;

namespace Entities.Jornais
{
    public class DetalhesVenda
    {
        public DateTime periodo { get; set; }
        public int idVeiculo { get; set; }
        public string veiculo { get; set; }
        public int idTipoFormato { get; set; }
        public string descricaoTipoFormato { get; set; }
        public int idTipoVenda { get; set; }
        public string descricaoTipoVenda { get; set; }
        /// <summary>
        /// There is one 64-bit count per weekday, and mediaSegSab and mediaSegDom are doubles.
        /// Nothing here computes the averages from the counts, so they hold whatever the source
        /// supplied.
        /// </summary>
        public long domingo { get; set; }
        public long segunda { get; set; }
        public long terca { get; set; }
        public long quarta { get; set; }
        public long quinta { get; set; }
        public long sexta { get; set; }
        public long sabado { get; set; }
        public double mediaSegSab { get; set; }
        public double mediaSegDom { get; set; }
    }
}
