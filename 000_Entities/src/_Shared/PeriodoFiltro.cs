/*
 * A mes and ano pair, plus the full date in completo.
 */
using System;

namespace Entities._Shared
{
    public class PeriodoFiltro
    {
        public int mes { get; set; }
        public int ano { get; set; }
        public DateTime completo { get; set; }
    }
}
