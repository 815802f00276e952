/*
 * One row where the dates, Semana, Qtd and ValorPalavra are nullable, while Valor is a plain float
 * that defaults to 0.
 */
using System;

namespace REST.MediaPlanner.ViewModels
{
    public class ExportWordsRevenueVM
    {

        public string Comprador { get; set; }

        public string Transacao { get; set; }

        /// <summary>
        /// If exported through CreateDataTable, nullable types are unwrapped, so this becomes a
        /// DateTime column.
        /// </summary>
        public DateTime? DataHoraCompra { get; set; }

        public int? Semana { get; set; }

        public DateTime? DataInicio { get; set; }

        public DateTime? DataFim { get; set; }

        public string Titulo { get; set; }

        public string Palavras { get; set; }

        public int? Qtd { get; set; }

        public float? ValorPalavra { get; set; }

        public float Valor { get; set; }
    }
}
