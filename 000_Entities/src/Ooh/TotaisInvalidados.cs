/*
 * Invalidation totals over QtdDias days. It holds an overall Total and then five causes:
 * PorAtraso, PorDuplicidade, PorSemana, PorHorario and PorTempoOp. Each cause has a count, a
 * realised figure and a decimal percentage. MediaQtdDiasAtrasado sits beside them.
 */
namespace Entities.Ooh
{
    public class TotaisInvalidados
    {
        public int QtdDias { get; set; }
        public int Total { get; set; }
        public int PorAtraso { get; set; }
        public int PorAtrasoRealizado { get; set; }
        /// <summary>
        /// The percentages are stored, not derived, so they match their counts only if whoever
        /// fills the object sets both.
        /// </summary>
        public decimal PorAtrasoPercentual { get; set; }
        public int PorDuplicidade { get; set; }
        public int PorDuplicidadeRealizado { get; set; }
        public decimal PorDuplicidadePercentual { get; set; }
        public int PorSemana { get; set; }
        public int PorSemanaRealizado { get; set; }
        public decimal PorSemanaPercentual { get; set; }
        public int PorHorario { get; set; }
        public int PorHorarioRealizado { get; set; }
        public decimal PorHorarioPercentual { get; set; }
        public int PorTempoOp { get; set; }
        public int PorTempoOpRealizado { get; set; }
        public decimal PorTempoOpPercentual { get; set; }
        /// <summary>
        /// An int, so any fractional figure must be rounded or truncated before it fits here.
        /// </summary>
        public int MediaQtdDiasAtrasado { get; set; }
    }
}
