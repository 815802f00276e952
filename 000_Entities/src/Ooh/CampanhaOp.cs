/*
 * Holds a campaign's CodigoOp and integer Tempo; the two timestamps are nullable, so either can be
 * absent.
 */
using System;

namespace Entities.Ooh
{
    public class CampanhaOp
    {
        public int IdCampanha { get; set; }
        public string CodigoOp { get; set; }
        public int Tempo { get; set; }
        public DateTime? DataHoraInsert { get; set; }
        public DateTime? DataHoraUpdate { get; set; }
    }
}
