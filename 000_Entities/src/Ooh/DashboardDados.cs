/*
 * Gathers every block of a dashboard response into one object. Most blocks come as a sequence of
 * rows paired with a single total row of the same type, and sometimes a ChartLine for plotting.
 * Campanhas, ExibicoesDias, CircuitoDayParts and both point lists follow this rows-plus-total
 * pattern. The two map collections and the invalidation totals stand alone. Every property starts
 * as null until something assigns it.
 */
using System.Collections.Generic;

namespace Entities.Ooh
{
    public class DashboardDados
    {
        public IEnumerable<CampanhaAnunciante> Campanhas { get; set; }
        public CampanhaAnunciante TotalCampanhas { get; set; }
        public IEnumerable<CircuitoCidade> CidadesTelas { get; set; }
        public IEnumerable<CircuitoCidade> CidadesRealizados { get; set; }
        public IEnumerable<CircuitoDia> ExibicoesDias { get; set; }
        public CircuitoDia TotalExibicoesDias { get; set; }
        public ChartLine ExibicoesDiasChart { get; set; }
        /// <summary>
        /// This property shares its name with its element type; where a type is expected, as in the
        /// total below, C# still resolves the name to the type.
        /// </summary>
        public IEnumerable<CircuitoDayParts> CircuitoDayParts { get; set; }
        public ChartLine CircuitoDayPartsChart { get; set; }
        public CircuitoDayParts TotalCircuitoDayParts { get; set; }
        public IEnumerable<ChartMap> CircuitoEstadoMap { get; set; }
        public IEnumerable<ChartMap> CircuitoCidadeMap { get; set; }
        public IEnumerable<CircuitoPonto> PontosReportados { get; set; }
        public CircuitoPonto TotalPontosReportados { get; set; }
        public IEnumerable<CircuitoPonto> PontosNaoReportados { get; set; }
        public CircuitoPonto TotalPontosNaoReportados { get; set; }
        public TotaisInvalidados IndicadoresInvalidados { get; set; }
        public ChartLine TotaisInvalidadosChart { get; set; }
    }
}
