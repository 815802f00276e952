/*
 * Parecer filter by lists of circulations, periods and statuses, plus the requesting Usuario.
 */
using System.Collections.Generic;

namespace Entities.Spa
{
    public class ParecerFilter
    {
        public List<Circulacao> Circulacoes { get; set; }
        public List<Periodo> Periodos { get; set; }
        public List<StatusParecer> Status { get; set; }
        public Usuario Usuario { get; set; }
    }
}
