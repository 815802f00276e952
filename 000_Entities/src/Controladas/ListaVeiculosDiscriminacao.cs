/*
 * Holds one breakdown row for a vehicle over a period range, keyed by format and discriminacao
 * type. ordem orders the rows, and empresas and exemplares are 64-bit counts for that line.
 */
using System;

namespace Entities.Controladas
{
    public class ListaVeiculosDiscriminacao
    {
        public DateTime periodo { get; set; }
        public DateTime periodoFinal { get; set; }
        public int idVeiculo { get; set; }
        public string veiculo { get; set; }
        public int idTipoFormato { get; set; }
        public string descricaoTipoFormato { get; set; }
        public int idTipoDiscriminacao { get; set; }
        public string descricaoTipoDiscriminacao { get; set; }
        public int ordem { get; set; }
        public string discriminacao { get; set; }
        public long empresas { get; set; }
        public long exemplares { get; set; }
    }
}
