/*
 * Campaign summary: header fields, stored totals of points, screens, planned and realised counts
 * with a decimal percentage, and the Circuito rows.
 */
using System;
using System.Collections.Generic;

namespace Entities.Ooh
{
    public class InfoCampanha
    {
        public int IdCampanha { get; set; }
        public string Titulo { get; set; }
        public string Anunciante { get; set; }
        public string Marca { get; set; }
        public string Agencia { get; set; }
        public string Veiculo { get; set; }
        public string NumeroPI { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime DataFim { get; set; }
        public string StatusCampanha { get; set; }
        /// <summary>
        /// CodigosOp is a single string, unlike the list in Circuitos.
        /// </summary>
        public string CodigosOp { get; set; }
        public int TotalPontos { get; set; }
        public int TotalTelas { get; set; }
        public int TotalPrevisto { get; set; }
        public int TotalRealizado { get; set; }
        /// <summary>
        /// These totals are stored, not computed from Circuitos, so nothing here keeps them in step
        /// with that list.
        /// </summary>
        public decimal TotalPercentual { get; set; }
        public List<Circuito> Circuitos { get; set; }
    }
}
